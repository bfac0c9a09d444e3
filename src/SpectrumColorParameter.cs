/*
 * Schedules a colour sweep on a SpectrumLiveController. Init stores the controller and builds the
 * sweep, and StartSpectrumColor runs it after StartTime + TimeOffset through a coroutine on that
 * controller. Init must come first, because StartSpectrumColor calls SpectrumLive.
 */
using UnityEngine;

public class SpectrumColorParameter : MonoBehaviour
{
    public float TimeOffset;
    public float Duration;
    public bool BackgroundColor;
    public ColorBlinking Color;
    System.Action InitAction = () => {
    };
    SpectrumLiveController SpectrumLive;


    void Start()
    {
        
    }

    public void Init(SpectrumLiveController SpectrumLive){
        this.SpectrumLive = SpectrumLive;
        InitAction = () => {
            TweenAction.addTweenAction(SpectrumLive.gameObject, (float value) => {
                // Samples the blinking colour from 0 to 1 over Duration, feeding either the
                // background or the foreground.
                Color c = Color.GetColor(value);
                if(BackgroundColor)
                    SpectrumLive.SetBackgroundColor(c);
                else
                    SpectrumLive.SetColor(c);
            }, new Vector2(0, 1), Duration);
        };
    }
    public void StartSpectrumColor(float StartTime){
        SpectrumLive.StartCoroutine(FuncGO.delayCoroutine(InitAction, StartTime + TimeOffset));
    }
}
