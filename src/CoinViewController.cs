/*
 * Shows the coin balance in a text field and, on request, counts the shown number up to the stored
 * balance with a TweenAction. Enabling the object cancels any running count and snaps the text to
 * the balance. The static helper refreshes every instance in the scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CoinViewController : MonoBehaviour
{
    public Text text;
    private TweenAction action;

    void Awake()
    {
        applyView(CoinPref.getCoin());
    }

    void OnEnable()
    {
        if (action != null)
        {
            Destroy(action);
        }
        applyView(CoinPref.getCoin());
    }

    public void UpdateUI(float delay = 0.0f, float duration = 0.6F)
    {
        if (action != null)
        {
            Destroy(action);
        }

        // Recovers the number currently on screen by stripping characters such as the separators
        // added by coinToString, so "12,345" becomes "12345".
        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
        var shownCoin = FuncStr.parseInt(rgx.Replace(text.text, ""));
        var targetCoin = CoinPref.getCoin();

        // A drop or no change gets zero duration, so only increases count up over time.
        action = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            applyView(Mathf.RoundToInt(value));
        }, new Vector2(shownCoin, targetCoin), shownCoin >= targetCoin ? 0.0f : duration);
        if (delay > 0)
        {
            // The count-up waits out the delay paused.
            action.Pause();
            StartCoroutine(FuncGO.delayCoroutine(action.Resume, delay));
        }
    }

    private string coinToString(long coin)
    {
        // Below 10000 the number is shown plainly; from 10000 it uses N0 grouping, for example
        // 12,500.
        if (coin < 10000)
        {
            return coin + "";
        }

        return string.Format("{0:N0}", coin);
    }

    void applyView(long coin)
    {
        text.text = coinToString(coin);
    }

    public void ButtonClicked()
    {
        SceneSwitch.Shop(0);
    }

    public static void UpdateUIAll(float delay = 0.0f, float duration = 0.6F)
    {
        CoinViewController[] coinViewControllers = FindObjectsOfType<CoinViewController>();
        foreach (CoinViewController controller in coinViewControllers)
        {
            controller.UpdateUI(delay, duration);
        }
    }
}
