/*
 * Runs the countdown shown before play starts. Init reads CountFrom and CountPeriod from the
 * track's FireAndIce controller and queues delayed coroutines that call Count with descending
 * values, followed by two Hide calls. StartCount clears the other views and then starts that
 * queue. Each Count hides the previous number, creates a fresh StartCountNumberController and
 * moves its graphics to the configured position. The OnClearView subscription hides this countdown
 * whenever some other caller clears the views without listing it as ignored.
 */
using GALBENO.IceAndFire;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class StartCountController : NumberCountViewChild
{
    public StartCountNumberController NumberPrefab;
    public float FinishDuration;

    public StartCountNumberController DancePrefab;

    TrackPlayController PlayController;
    /// <summary>
    /// True only after the final step (value 0) has been shown; every other Count call sets it back
    /// to false.
    /// </summary>
    [NonSerialized]
    public bool isDoneCount;

    /// <summary>
    /// Filled by Init and emptied by StartCount, so every StartCount needs a fresh Init before it
    /// has anything to run.
    /// </summary>
    List<IEnumerator> PrepaireCoroutines = new List<IEnumerator>();
    
    [Header("Track Config")]
    public float xNewCountPos;
    public float yNewCountPos;

    [Header("Guide")]
    public DOTweenAnimation handGuide;

    void Start()
    {
         
        main.OnClearView += (MonoBehaviour[] ignores) =>
        {
            // The null check covers a destroyed controller whose handler is still subscribed; a
            // controller passed in ignores keeps running.
            if (this != null && !ignores.Contains(this))
            {
                StopAllCoroutines();
                Hide();
            }
        };
    }

    public void Init(TrackPlayController PlayController)
    {
        isDoneCount = false;
        PrepaireCoroutines.Clear();
        this.PlayController = PlayController;
        var From = PlayController.FireAndIce.CountFrom;
        var Period = PlayController.FireAndIce.CountPeriod;
        // Steps are queued for values From-2 down to 0, and each is delayed by
        // Period*(From-value-1). With From=4 and Period=0.5 this gives Count(2) at 0.5, Count(1)
        // at 1.0 and Count(0) at 1.5.
        for (int i = From - 2; i >= 0; i--)
        {
            var index = From - i;
            // A `for` loop has one shared variable, so i is copied here; otherwise every lambda
            // would see the final value of i.
            var value = i;
            PrepaireCoroutines.Add(FuncGO.delayCoroutine(() => Count(value), Period * index - Period));
        }
        // Hide is queued twice, at Period*From+FinishDuration and again one unit later.
        PrepaireCoroutines.Add(FuncGO.delayCoroutine(() => Hide(), Period * From + FinishDuration));
        PrepaireCoroutines.Add(FuncGO.delayCoroutine(() => Hide(), Period * From + FinishDuration+1));
    }

    public void StartCount()
    {
        // This controller passes itself as ignored so its own handler does not stop and hide it;
        // the other views still clear.
        main.OnClearView(new MonoBehaviour[] { this });
        StopAllCoroutines();
        foreach (IEnumerator coroutine in PrepaireCoroutines)
        {
            StartCoroutine(coroutine);
        }
        // Running enumerators cannot be restarted, so the list is emptied once they have been
        // handed to StartCoroutine.
        PrepaireCoroutines.Clear();
    }

    public void Hide()
    {
        // Hide only turns the animator's "show" flag off and drops the reference; the instance
        // itself stays under this transform.
        if (Number != null)
        {
            Number.Hide();
            Number = null;
        }
    }

    public void DisableGo()
    {
        if (Number != null)
        {
            Number.gameObject.SetActive(false);
            
        }
        Hide();
        
    }

    public void Count(int value)
    {
        // The previous number is hidden first, so at most one instance is referenced by Number at
        // a time.
        Hide();
        if (value == 0)
        {
            // The final step (value 0) displays the fourth entry of the count array rather than a
            // digit matching the value.
            Number = Instantiate(NumberPrefab, transform, false);

            Number.ShowCount(4);
            // Every entry of count is moved, not only the active one, so any entry shown later is
            // already in place.
            for (int i = 0; i < Number.count.Length; i++)
            {
                Number.count[i].transform.position = new Vector3(xNewCountPos, yNewCountPos, Number.count[i].transform.position.z);
            }
            isDoneCount = true;

            // The guide hand is started only during tutorial lesson 0 and only when a tutorial
            // scene controller exists.
            if (PlayController.tutorialSceneController != null && PlayController.tutorialSceneController.CurrentLessonID == 0)
            {
                StartCoroutine(EnableGuideHand());
            }
        }
        else if (value <= 3)
        {
            Number = Instantiate(NumberPrefab, transform, false);
            Number.ShowCount(value);
            for (int i = 0; i < Number.count.Length; i++)
            {
                Number.count[i].transform.position = new Vector3(xNewCountPos, yNewCountPos, Number.count[i].transform.position.z);
            }
            isDoneCount = false;
        }
        else
        {
            // Values above 3 display nothing, so with a CountFrom above 5 the earliest steps are
            // blank.
            isDoneCount = false;
        }
    }


    /// <summary>
    /// Turns on the hand's parent and restarts the "tap" tween every 0.9375 real-time seconds
    /// (unaffected by timeScale) until something deactivates that parent.
    /// </summary>
    IEnumerator EnableGuideHand()
    {
        handGuide.transform.parent.gameObject.SetActive(true);
        while (handGuide.transform.parent.gameObject.activeInHierarchy)
        {
            handGuide.DORestartById("tap");
            yield return new WaitForSecondsRealtime(0.9375f);
        }
    }

    /// <summary>
    /// The number currently on screen, or null when nothing is shown.
    /// </summary>
    public StartCountNumberController Number;
}
