/*
 * Counts down the time to the next key refill as mm:ss. When the count reaches zero, it restarts
 * itself and refreshes every key display; at the maximum key count it hides the countdown instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayLifeViewCountdownController : MonoBehaviour
{
    public Text timeCount;
    public PlayLifeViewController Controller;

    public UnityEvent TimeCountShow = new UnityEvent();
    public UnityEvent TimeCountHide = new UnityEvent();

    private TweenAction countdownAction;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	public void UpdateTime()
    {
        if (countdownAction != null)
        {
            Destroy(countdownAction);
        }

        if (PlayLifePref.GetFullKey() >= PlayLifePref.maximumLife)
        {
            TimeCountHide.Invoke();
            return;
        }
        TimeCountShow.Invoke();
        double lifeDouble = PlayLifePref.getLifeDouble();
        // Remaining seconds are the unearned part of the current refill; for example, 2.25 refills
        // leaves 0.75 × 300 = 225 seconds.
        float time = (1.0f - (float)(lifeDouble % 1)) * PlayLifePref.lifeFillTime;

        countdownAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            string timeText = secondsToString(value);
            if (!timeCount.text.Equals(timeText))
            {
                timeCount.text = timeText;
            }
        },
        new Vector2(time, 0.0f), time).ignoreTimeScale(true);
        countdownAction.onFinish = () =>
        {
            UpdateTime();
            PlayLifeViewController.UpdateUIAll();
        };
    }

    public static string secondsToString(float time)
    {
        TimeSpan ts = TimeSpan.FromSeconds(time);
        // Only minutes and seconds are shown, which covers the 300-second refill time; hours are
        // dropped.
        return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
    }
}
