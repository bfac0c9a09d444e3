/*
 * Lets UI buttons double or halve a stored cache size in megabytes and shows the current value
 * with an MB suffix in a text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CacheButtonController : MonoBehaviour
{
    public Text text;

	void Start ()
    {
        UpdateView();
	}
	
	public void UpCache()
    {
        CachePref.cache *= 2;
        UpdateView();
    }

    public void DownCache()
    {
        CachePref.cache /= 2;
        UpdateView();
    }

    void UpdateView()
    {
        text.text = CachePref.cache + " MB";
    }
}

public static class CachePref
{
    private static GameFloatPreference _cachePreference = new GameFloatPreference("cache", 256f);

    public static float cache
    {
        get
        {
            return _cachePreference.value;
        }
        set
        {
            // Clamping keeps doubling and halving between 64 and 16384; for example, halving 64
            // gives 32, which is stored as 64.
            _cachePreference.value = Mathf.Clamp(value, 64f, 16384f);
        }
    }
}
