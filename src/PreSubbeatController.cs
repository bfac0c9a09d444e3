/*
 * Runs a countdown of beats before a tile. Each Beat decrements Subbeat, updates the counter
 * displays and springs a local mirror copy of FireAndIce, while a tween scrolls the textures of
 * two lines over Duration. Count runs once, on the first Beat. It copies the state of
 * TrackPlayController.i.FireAndIce into the mirror and hides the main one. When the line tween
 * ends with beats still owed, a short grace tween waits for Subbeat to reach zero. Success
 * restores the main FireAndIce and hides this object, while a timeout runs the game-over or fail
 * path.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;


public class PreSubbeatController : MonoBehaviour
{
    public int Subbeat;
    
    /// <summary>
    /// Holds the current tween value, rewritten on every update of the line tween.
    /// </summary>
    [System.NonSerialized]
    public float Time;
    public float Duration;
    public Vector2 LineMaterialOffsetRange;
    
    public float BowSize;

    public TextMesh text;

    public LineRenderer BottomLine;
    public LineRenderer TopLine;

    public Transform CircleTransform;
    public FireAndIceMirrorController FireAndIce;

    	// Start is called before the first frame update
	void Start()
    {
    }

    public void InitView(){
        TileController tile = transform.parent.parent.GetComponent<TileController>();
        // Duration is 180/|TorqueSpeed| multiplied by at least 1. For example, TorqueSpeed 360 and
        // PreSubbeatDuration 3 give 0.5 × 3 = 1.5.
        Duration = 1 / (Mathf.Abs(tile.TorqueSpeed) / 180) * Mathf.Max(1, tile.PreSubbeatDuration);
        // Zeroes only the world z rotation, so the number reads upright however the tile is
        // turned.
        text.transform.rotation = Quaternion.Euler(text.transform.rotation.eulerAngles.x, text.transform.rotation.eulerAngles.y, 0);
    }
    
    TweenAction action;
    bool Counted;
    int StartSubbeat;

    public void Count(){
        // Repeated Beat calls build the mirror and the tween only once. StartSubbeat keeps the
        // initial count for the hide delay in Beat.
        if(Counted) return;
        Counted = true;
        StartSubbeat = Subbeat;
        
        TileController tile = transform.parent.parent.GetComponent<TileController>();
        TileController Prev = tile.getTile(1);
        // Range is one tile at world scale, grown by the next tile's Jump. For example, TileSize
        // 1, scale 2 and Jump 0.5 give 2 + 1 = 3, which then caps the main radius.
        float Range = TrackPlayController.i.Track.TileSize * TrackPlayController.i.Track.transform.lossyScale.x;
        if(Prev != null && Prev.Jump > 0)
            Range += Range * Prev.Jump;
        TrackPlayController.i.FireAndIce.TorqueRadius = Mathf.Min(Range, TrackPlayController.i.FireAndIce.TorqueRadius);

        FireAndIce.gameObject.SetActive(true);

        FireAndIce.IceCenter = TrackPlayController.i.FireAndIce.IceCenter;
        FireAndIce.TorqueSpeed = TrackPlayController.i.FireAndIce.Tile.TorqueSpeed;
        FireAndIce.TorqueRadius = TrackPlayController.i.FireAndIce.TorqueRadius;
        FireAndIce.CenterPosition = TrackPlayController.i.FireAndIce.Tile.transform.position;

        // Reads the tile before the main FireAndIce's tile, so that tile's Index must be at least
        // 1.
        FireAndIce.RotatePosition = TrackPlayController.i.Track.Tiles[TrackPlayController.i.FireAndIce.Tile.Index - 1].transform.position;

        FireAndIce.SpringDuration = FireAndIce.SpringAngle / 180 * tile.HalfCycleDuration;

        CircleTransform.gameObject.SetActive(true);
        TrackPlayController.i.FireAndIce.Show(false);

        action = TweenAction.addTweenAction(gameObject, (float value) => {
            Time = value;
            // Percent falls from 1 to 0 across the tween. The bottom line leads the top line by
            // BowSize, clamped to [0,1].
            float Percent = 1 - value / Duration;
            float BottomPercent = Mathf.Clamp(Percent + BowSize, 0, 1);
            TopLine.material.mainTextureOffset = new Vector2(Mathf.Lerp(LineMaterialOffsetRange.x, LineMaterialOffsetRange.y, Percent), BottomLine.material.mainTextureOffset.y);
            BottomLine.material.mainTextureOffset = new Vector2(Mathf.Lerp(LineMaterialOffsetRange.x, LineMaterialOffsetRange.y, BottomPercent), BottomLine.material.mainTextureOffset.y);
        }, new Vector2(0, Duration), Duration);
        action.onFinish = () => {
            // Subbeat above zero means the last beats had not arrived when the line finished
            // scrolling.
            if(Subbeat > 0){
                TweenAction FinishTweenAction = null;
                bool Done = false;
                // The grace window lasts min(0.35, CycleDuration/4). Done ensures that only one of
                // the success and timeout paths runs.
                FinishTweenAction = TweenAction.addTweenAction(gameObject, (float value) => {
                    if(Subbeat <= 0 && !Done){
                        Done = true;
                        TrackPlayController.i.FireAndIce.Show(true);
                        Destroy(FinishTweenAction);
                        FireAndIce.gameObject.SetActive(false);
                        this.gameObject.SetActive(false);
                        return;
                    }
                }, new Vector2(0, 1), Mathf.Min(.35f, TrackPlayController.i.Track.CycleDuration / 4));
                FinishTweenAction.onFinish = () => {
                    if(!Done){
                        Done = true;
                        if(GameplayController.i)
                            GameplayController.i.GameOver();
                        else
                            TrackPlayController.i.OnFail();
                        
                        // On failure the mirror spins the other way while its radius shrinks to 0
                        // over two half cycles.
                        FireAndIce.TorqueSpeed = - FireAndIce.TorqueSpeed;
                        TweenAction.addTweenAction(gameObject, (float value) => {
                            FireAndIce.TorqueRadius = value;
                            FireAndIce.UpdateUI();
                        }, new Vector2(FireAndIce.TorqueRadius, 0), TrackPlayController.i.FireAndIce.Tile.HalfCycleDuration * 2, TrackPlayController.i.FireAndIce.TorqueSwitchCurve);
                    }
                };
            }else{
                TrackPlayController.i.FireAndIce.Show(true);
                FireAndIce.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            }
        };
    }
    
    public void ApplyView(){
        text.text = Subbeat > 0 ? Subbeat.ToString() : "";
    }

    public bool Beat(){
        bool beatExpected = false;
        Count();
        // From 2 upward the counter just shows the value. At 1 it also schedules a hide after
        // Duration/StartSubbeat; for example, 1.5/3 gives 0.5.
        if(Subbeat > 1){
            if(GameplayController.i != null && GameplayController.i.SubbeatCount != null)
                GameplayController.i.SubbeatCount.SetValue(Subbeat);
            if(TutorialSceneController.i != null && TutorialSceneController.i.SubbeatCount != null)
                TutorialSceneController.i.SubbeatCount.SetValue(Subbeat);
        }else if(Subbeat == 1){
            if(GameplayController.i != null && GameplayController.i.SubbeatCount != null)
                GameplayController.i.SubbeatCount.SetValue(Subbeat);
            if(GameplayController.i != null && GameplayController.i.SubbeatCount != null)
                GameplayController.i.SubbeatCount.Hide(Duration / StartSubbeat);
            
            if(TutorialSceneController.i != null && TutorialSceneController.i.SubbeatCount != null)
                TutorialSceneController.i.SubbeatCount.SetValue(Subbeat);
            if(TutorialSceneController.i != null && TutorialSceneController.i.SubbeatCount != null)
                TutorialSceneController.i.SubbeatCount.Hide(Duration / StartSubbeat);
        }
        Subbeat--;
        
        // Returns true while the decremented count is still 0 or more. A beat after the countdown
        // is spent returns false.
        if(Subbeat >= 0){
            FireAndIce.ResetPosition();
            FireAndIce.AnimateSpring();
            beatExpected = true;
        }else{
            beatExpected = false;
        }

        ApplyView();
        return beatExpected;
    }

    /// <summary>
    /// Marks the controller as counted with nothing left, so a later Count or Beat builds no mirror
    /// or tween.
    /// </summary>
    public void SilentActiveAll(){
        Subbeat = 0;
        Counted = true;
        this.gameObject.SetActive(false);
    }

    void OnDestroy(){
        Destroy(action);
    }
}
