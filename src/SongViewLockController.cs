/*
 * Shows how a locked song can be unlocked. A song with a coin price of zero gets a
 * level-requirement badge, while a priced song gets a buy-with-coins button and a trial button.
 * The song comes from the parent SongViewController, which calls Init, UpdateView, Show and Hide
 * on this view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SongViewLockController : MonoBehaviour
{
    public Transform CoinButton;
    public Transform AdsButton;
    public Transform PurchaseButton;
    public Transform TrialButton;
    public Transform LvUnlock;

    public Text CoinText;
    public Text VideoAdsText;
    public Text PurchaseText;
    public Text LVText;
    public Image VideoAdsFill;

    public SongViewButtonController BuyCoinButtonController;
    public SongViewButtonController TrialButtonController;
    public SongViewButtonController LvRequiredController;

    private SongViewController _controller;
    public SongViewController Controller
    {
        get
        {
            // Looked up once and cached; while the lookup returns null, it is repeated on the next
            // access.
            if (_controller == null)
            {
                _controller = GetComponentInParent<SongViewController>();
            }
            return _controller;
        }
    }

    void Start()
    {
    }

    public void Init()
    {
        CoinButton.gameObject.SetActive(false);
        TrialButton.gameObject.SetActive(false);
        // A CoinPrice of 0 marks a level-locked song; Show and UpdateView branch on the same test.
        if (Controller.Song.CoinPrice == 0)
        {
            LvRequiredController.Init();
        }
        else
        {
            BuyCoinButtonController.Init();

            TrialButtonController.Init();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (Controller.Song.CoinPrice == 0)
        {
            LvRequiredController.Show();
        }
        else
        {
            BuyCoinButtonController.Show();

            TrialButtonController.Show();
        }
    }

    /// <summary>
    /// All three button controllers are hidden whatever the price, while this object itself stays
    /// active.
    /// </summary>
    public void Hide()
    {
        BuyCoinButtonController.Hide();
        LvRequiredController.Hide();
        TrialButtonController.Hide();
    }

    public void UpdateView()
    {
        if (Controller.Song.CoinPrice == 0)
        {
            // For example, a lvRequiredUnlock of 5 shows "Unlock at lv 5".
            LVText.text = "Unlock at lv " + Controller.Song.lvRequiredUnlock;
            CoinButton.gameObject.SetActive(false);
            LvUnlock.gameObject.SetActive(true);
            TrialButton.gameObject.SetActive(false);
        }
        else
        {
            CoinText.text = Controller.Song.CoinPrice.ToString();
            CoinButton.gameObject.SetActive(true);
            LvUnlock.gameObject.SetActive(false);
            TrialButton.gameObject.SetActive(true);
        }
    }
}
