/*
 * Shows the key count in a text field and keeps its refill countdown in step, counting the number
 * up to the current total with a TweenAction. Enabling snaps the text to the total and refreshes
 * the countdown, and the static helper refreshes every instance in the scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class PlayLifeViewController : MonoBehaviour
{
    public PlayLifeViewCountdownController countdown;
    public Text text;
    private TweenAction action;

    void Awake()
    {
        applyView(PlayLifePref.GetFullKey());
        countdown.UpdateTime();
    }

    void OnEnable()
    {
        if (action != null)
        {
            Destroy(action);
        }
        applyView(PlayLifePref.GetFullKey());
        countdown.UpdateTime();
    }

    public void UpdateUI(float delay = 0.0f, float duration = 0.6F)
    {
        if (action != null)
        {
            Destroy(action);
        }

        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
        // Reads back the number on screen by stripping separators, so "10,250" becomes 10250 and
        // the count-up starts from what is shown.
        var shownKeys = FuncStr.parseInt(rgx.Replace(text.text, ""));
        var targetKeys = PlayLifePref.GetFullKey();

        // Decreases get zero duration and apply at once.
        action = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            applyView(Mathf.RoundToInt(value));
        }, new Vector2(shownKeys, targetKeys), shownKeys >= targetKeys ? 0.0f : duration);
        countdown.UpdateTime();
    }

    private string keyToString(int key)
    {
        // Below 10000 the number is shown plainly; from 10000 it uses N0 grouping.
        if (key < 10000)
        {
            return key + "";
        }

        return string.Format("{0:N0}", key);
    }

    void applyView(int key)
    {
        text.text = keyToString(key);
    }

    public void ButtonClicked()
    {
        SceneSwitch.Shop(1);
    }

    public static void UpdateUIAll(float delay = 0.0f, float duration = 0.6F)
    {
        PlayLifeViewController[] lifeControllers = FindObjectsOfType<PlayLifeViewController>();
        foreach (PlayLifeViewController controller in lifeControllers)
        {
            controller.UpdateUI();
        }
    }
}
