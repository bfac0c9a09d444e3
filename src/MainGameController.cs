/*
 * Keeps one persistent controller across scene loads: the first instance becomes the static i and
 * survives scene changes, while later instances destroy their own GameObject.
 */
using UnityEngine;
using VideoAds = FuncAdsVideo;
using RewardAds = FuncAdsReward;
using UnityEngine.UI;

public class MainGameController : MonoBehaviour
{
    public static Image BackgroundImage;

    public static MainGameController i;

    private void Awake()
    {
        if (i == null)
        {
            i = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
