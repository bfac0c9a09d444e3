/*
 * Runs one tile of a rhythm track through its life. Start builds the tile's visual effect, and a
 * forward-only state machine (Init, InitBegin, Begin, Prepair, Footprint, End) fires a matching
 * UnityEvent at each step and swaps the tile's sprite on every state change. Neighbouring tiles
 * are found through getTile, which indexes the parent TrackController's Tiles array by Index; this
 * supplies the previous tile's speed, the checkpoint test and the tail wave across the next six
 * tiles. CreateEffect runs the background change, camera moves, tail wave and ready effect, using
 * per-tile values that UpdateTailTargetDefault and ChangeBgDefaultValue fill in when a type
 * changes. Heartbeat moves step the tile along the dots of its HeartBeatController, and unset
 * contact angles and camera lug force fall back to the track's values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class TileController : TrackPlayChild
{
    /// <summary>
    /// Position of this tile in Track.Tiles; getTile adds an offset to it to reach neighbouring
    /// tiles.
    /// </summary>
    [System.NonSerialized]
    public int Index;
    [System.NonSerialized]
    public int LayerOrder;
    /// <summary>
    /// Target read by TailEffect: Euler angles for the rotate effects, a punch offset for the punch
    /// effects, and only its y for the winding effect. UpdateTailTargetDefault sets it for each
    /// effect type.
    /// </summary>
    public Vector3 tailTartget = Vector3.zero;
    /// <summary>
    /// Per-tile contact angles. A zero in any field makes the matching Contact property return the
    /// track's value instead.
    /// </summary>
    [System.Serializable]
    public class ContactAngle
    {
        public float _ContactAngle;
        public float _PerfectAngle;
        public float _GreatAngle;
    }
    [System.Serializable]
    public class CameraPosition
    {
        public Vector3 Offset = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        public float Duration;
        [System.NonSerialized]
        public AnimationCurve MoveCurve;
    }
    [System.Serializable]
    public class TileInfo
    {
        public float TileDirection;
        public float ImageRotation;
        public float SpeedScale = 1f;
        public float Jump;
        public float FreeRotate;
        public bool TouchDown = true;
        public int PreSubbeat;
        public TileType SpriteType;
    }

    public enum TAIL_EFFECT
    {
        NONE,
        TAIL_RORATE,
        TAIL_RORATE_SAMETIME,
        TAIL_ZDOWN,
        TAIL_YDOWN,
        TAIL_YUP,
        TAIL_MID_PUNCH,
        TAIL_MID_PUNCH_REVERSE,
        TAIL_BACK_TO_MID,
        TAIL_BACK_CROSS_TO_MID,
        TAIL_WINDING
    }
    /// <summary>
    /// Pose saved by Init. TailEffect snaps each following tile back to it before animating, so
    /// repeated effects start from the same pose. originPos is a world position, not a local one.
    /// </summary>
    private Vector3 originRoration = Vector3.zero;
    private Vector3 originPos = Vector3.zero;
    public enum FootprintArmorial
    {
        Normal,
        Perfect
    }

    /// <summary>
    /// Order matters: every transition method returns early when TileState is already at or past
    /// its own state, so a tile only moves forward until Init sets it back to Init.
    /// </summary>
    public enum State
    {
        Init,
        InitBegin,
        Begin,
        Prepair,
        Footprint,
        End
    }

    public enum TileType
    {
        Normal,
        Prebeat,
        Jump,
        PrebeatJump,
        Up,
        Down,
        ArrowUp,
        ArrowDown,
        NormalUp,
        NormalDown,
        JumpUp,
        JumpDown, 
        EndTile
    }

	public int PreSubbeatDuration = 1;

    /// <summary>
    /// Seconds for a full 360-degree turn at TorqueSpeed degrees per second. For example, 180 gives
    /// 1 / (180 / 360) = 2. The sign is ignored, and a speed of zero gives positive infinity.
    /// </summary>
    public float CycleDuration
    {
        get
        {
            return 1 / (Mathf.Abs(TorqueSpeed) / 360);
        }
    }

    /// <summary>
    /// Half of CycleDuration. For example, 180 degrees per second gives 1 / (180 / 180) = 1 second.
    /// </summary>
    public float HalfCycleDuration
    {
        get
        {
            return 1 / (Mathf.Abs(TorqueSpeed) / 180);
        }
    }

    [System.NonSerialized]
    public float TorqueSpeed;

    [System.NonSerialized]
    public int presubbeatPressed;

    public GameObject objCount;
    [System.NonSerialized]
    public float NormalizedStartCircle;
    [System.NonSerialized]
    public float NormalizedRotateCircle;
    [System.NonSerialized]
    public float TileDuration;
    [System.NonSerialized]
    public float BeginTime;
    [System.NonSerialized]
    public float FootprintTime;
    [System.NonSerialized]
    public float EndTime;
    public float Jump;
    public float TileDirection;
    [System.NonSerialized]
    public float TileTrackDirection;
    public float ImageRotation;
    public TileController.TileEvent Event = new TileController.TileEvent();
    /// <summary>
    /// Hooks fired by the state transitions, once per pass through the states because the guards
    /// block repeats. OnSubbeat receives the pre-subbeat controller's Subbeat value.
    /// </summary>
    public class TileEvent
    {
        [System.Serializable]
        public class SubbeatEvent : UnityEvent<int>
        {
        }
        public UnityEvent OnInitBegin = new UnityEvent();
        public UnityEvent OnBegin = new UnityEvent();
        public UnityEvent OnPrepair = new UnityEvent();
        public SubbeatEvent OnSubbeat = new SubbeatEvent();
        public UnityEvent OnFootPrint = new UnityEvent();
        public UnityEvent OnEnd = new UnityEvent();
    }
    public int FreeRotate;
    /// <summary>
    /// HeartBeatCount is the number of heartbeat moves, and HeartBeatJump is the index of the next
    /// dot ActiveHeartBeat moves to.
    /// </summary>
    [System.NonSerialized]
    public int HeartBeatCount;
    [System.NonSerialized]
    public int HeartBeatJump;
    [System.NonSerialized]
    public float HeartBeatDistance;
    private HeartBeatController _HeartBeatTransform;
    /// <summary>
    /// Lazy child lookup. Because the cache is tested for null, a tile without this child searches
    /// its children again on every access.
    /// </summary>
    public HeartBeatController HeartBeatTransform
    {
        get
        {
            if (_HeartBeatTransform == null)
            {
                _HeartBeatTransform = GetComponentInChildren<HeartBeatController>();
            }
            return _HeartBeatTransform;
        }
    }

    [System.NonSerialized]
    public GameObject objView;

    public bool isReadyEffectExisted = false;

    public GameObject readyEffect;
    public bool isShowGuideStep;
    private GameObject curEffect;
    public GameObject img;
    private SpriteRenderer spImg;
    private bool isRevival;
    public bool isShake = false;
    public bool isCameraZoom = false;
    public bool isZoomOut = false;

    public float shakeDuration = 0.35f;
    public int shakeVibrato = 35;
    public float shakeStrength = 0.5f;
    public float zoomOut = 4;
    public float fZoomoutLength = 2;
    public int iZoomOutDuration = 1;
    /// <summary>
    /// Finds the View and View/Image children, then adds at most one effect for the tile type plus
    /// one for a checkpoint. TileFootPrint relies on spImg and curEffect being set here.
    /// </summary>
    void Start()
    {
        objView = transform.Find("View").gameObject;
        img = objView.transform.Find("Image").gameObject;
        spImg = img.GetComponent<SpriteRenderer>();
        GameObject effVio = Resources.Load<GameObject>("VioletSpin");
        GameObject effRB = Resources.Load<GameObject>("RedBeatSpin");
        GameObject effPressubeat = Resources.Load<GameObject>("PresubeatJump");
        GameObject effSpeedDown = Resources.Load<GameObject>("SpeedDown");
        GameObject effSpeedUp = Resources.Load<GameObject>("SpeedUp");
        GameObject effCheckpoint = Resources.Load<GameObject>("CheckpointSpin");
        GameObject effFinishTile = Resources.Load<GameObject>("FX_IG_ButtonFinishIdle");


        // Each effect is parented to the Image and turned -45 degrees about z. For every type but
        // EndTile the sprite is hidden, so only the effect shows until TileFootPrint destroys
        // curEffect and shows the sprite again.
        if (SpriteType == TileType.EndTile)
        {
            GameObject finishEffect = GameObject.Instantiate(effFinishTile, img.transform);
            finishEffect.transform.Rotate(new Vector3(0, 0, -45));
            curEffect = finishEffect;
        }
        if (SpriteType == TileType.Jump)
        {

            GameObject jumpEffect = GameObject.Instantiate(effVio, img.transform);
            jumpEffect.transform.Rotate(new Vector3(0, 0, -45));
            img.GetComponent<SpriteRenderer>().enabled=false;
            curEffect = jumpEffect;
        }

        if (SpriteType == TileType.Prebeat)
        {
            GameObject prebeatEffect = GameObject.Instantiate(effRB, img.transform);
            img.GetComponent<SpriteRenderer>().enabled = false;
            prebeatEffect.transform.Rotate(new Vector3(0, 0, -45));
            curEffect = prebeatEffect;
        }

        if (SpriteType == TileType.PrebeatJump)
        {
            GameObject pressubeat = GameObject.Instantiate(effPressubeat, img.transform);
            img.GetComponent<SpriteRenderer>().enabled = false;
            pressubeat.transform.Rotate(new Vector3(0, 0, -45));
            curEffect = pressubeat;
        }
        if (SpriteType == TileType.Down)
        {
            GameObject speedDown = GameObject.Instantiate(effSpeedDown, img.transform);
            img.GetComponent<SpriteRenderer>().enabled = false;
            speedDown.transform.Rotate( new Vector3(0, 0, -45));
            curEffect = speedDown;

        }
        if (SpriteType == TileType.Up)
        {
            GameObject speedUp = GameObject.Instantiate(effSpeedUp, img.transform);
            img.GetComponent<SpriteRenderer>().enabled = false;
            speedUp.transform.Rotate( new Vector3(0, 0, -45));
            curEffect = speedUp;

        }

        // A checkpoint whose previous tile exists and is active gets its own effect, and curEffect
        // then points at that one. A checkpoint on the first tile, or after an inactive tile, is
        // marked isRevival instead, which keeps TileFootPrint from re-enabling the sprite.
        if (CheckPoint)
        {
            if (getTile(-1) != null && getTile(-1).gameObject.activeSelf)
            {
                GameObject checkpointEffect = GameObject.Instantiate(effCheckpoint, img.transform);
                img.GetComponent<SpriteRenderer>().enabled = false;
                checkpointEffect.transform.Rotate(new Vector3(0, 0, -45));
                curEffect = checkpointEffect;
            }

            else
            {
                isRevival = true;
            }
        }
           
        }

    /// <summary>
    /// Only runs when PreSubbeat is positive and Beat() on the child controller returns true. A
    /// Perfect score is added only for a non-negative Subbeat with addPrefect set, but OnSubbeat
    /// fires either way.
    /// </summary>
    public void ActivePreSubbeat(bool addPrefect = true)
    {
        if (PreSubbeat <= 0)
        {
            return;
        }
        if (PreSubbeatTransform != null && PreSubbeatTransform.Beat())
        {
            if (PreSubbeatTransform.Subbeat >= 0 && addPrefect)
            {
                this.main.AddScore(ScoreCountController.ScoreType.Perfect);
               
            }
                Event.OnSubbeat.Invoke(PreSubbeatTransform.Subbeat);
        }
    }

    /// <summary>
    /// Subbeats is sorted by ascending sibling index, so taking from the end activates children
    /// from the last sibling to the first. Each call consumes one entry, and an empty list does
    /// nothing.
    /// </summary>
    public void ActiveSubbeat()
    {
        if (Subbeats.Count == 0)
        {
            return;
        }

        Subbeats[Subbeats.Count - 1].Active();
        Subbeats.RemoveAt(Subbeats.Count - 1);
    }

    /// <summary>
    /// Moves the tile to dot HeartBeatJump and advances the index. For example, with three dots,
    /// calls move to dots 0, 1 and 2; the fourth call returns false because Dots.Count - 1 = 2 is
    /// below HeartBeatJump = 3.
    /// </summary>
    public bool ActiveHeartBeat()
    {
        if (HeartBeatCount <= 0 || HeartBeatCount <= HeartBeatJump - 1 || HeartBeatTransform == null)
        {
            return false;
        }

        if (HeartBeatTransform.Dots.Count - 1 < HeartBeatJump)
        {
            return false;
        }
        SetPosition(HeartBeatTransform.Dots[HeartBeatJump].transform.position);
        HeartBeatJump += 1;
        return true;
    }

    void SetActive(bool Active) {
    }

    /// <summary>
    /// Hides the tile and resets its state, which also resets its sprite. It records the current
    /// pose as the one TailEffect restores this tile to, so the pose values are whatever the
    /// transform holds at this call.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
        TileState = State.Init;
        originRoration = transform.localRotation.eulerAngles;
        originPos = transform.position;
    }

    public void InitJumpview ()
    {
        if (JumpViewTransform)
        {
            JumpViewTransform.Init();
        }
    }

    /// <summary>
    /// Starts the effects for this tile: an optional background change, camera zoom, the tail wave,
    /// camera shake and zoom-out, and a one-off ready effect. Tweens are fire-and-forget; none is
    /// stored or killed here.
    /// </summary>
    public void CreateEffect (float timeWaitting, float effDuration, GameObject grab, GameObject eff)
    {
        // Records the background in place before any change, so it can be restored when the player
        // returns to a checkpoint.
        if (main.SpriteBackground != null) {
            GameplayController.playingInfo.lastCheckpointBackground = main.SpriteBackground.sptBg1.sprite;
        }

        if (changeBackground != SpriteBackground.TYPE_TRANSITION.NONE)
        { 
            Sprite nextTmpBg = main.SpriteBackground.sptBg2.sprite;
            // Picks album 0's backgrounds until the result differs from the sprite currently in
            // sptBg2, so a change rarely repeats it; after 10 picks the last one is kept, so an
            // album that can only return that one sprite does not hang the game.
            for (int pick = 0; pick < 10 && nextTmpBg == (nextTmpBg = SongList.danceTree.Albums[0].GetBackground()); pick++) { }
            if (nextBg)
            {
                nextTmpBg = nextBg;
            } 
            main.SpriteBackground.ChangeBG(nextTmpBg, changeBackground, changeBgTime, changeBgAngle);
        }

        // getTile(1) returns null on the last tile, which has no next tile to zoom for.
        // The zoom only runs when the next tile is a jump.
        if (isCameraZoom && getTile(1) != null && getTile(1).Jump > 0)
        {
            // Example: with TileDuration 0.4, the camera follower moves zoomOut units back along z
            // over 0.4 s, returns to cameraOriginZ in 0.05 s, and then its Camera child gets a
            // short z punch.
            float zoomTime = 0.1f;
            if (getTile(1).Jump > 0)
                zoomTime = TileDuration;
            main.cameraFollower.gameObject.transform.DOMoveZ(-zoomOut, zoomTime).SetRelative(true).SetEase(Ease.OutQuad)
            .OnComplete(delegate() {
                main.cameraFollower.gameObject.transform.DOMoveZ(main.cameraOriginZ, zoomTime * 1 / 8)
                  .OnComplete(delegate () {
                      main.cameraFollower.gameObject.transform.Find("Camera").transform.DOPunchPosition(new Vector3(0, 0, 0.5f), 0.35f, 20, 0.5f);
                  });
            });

        }
        // The coroutine spreads its tweens over the next six tiles across later frames. It reads
        // tailEffect and tailTartget as it goes, so changes made to them meanwhile affect the rest
        // of the wave.
        StartCoroutine(TailEffect());

        if (isShake)
        {
            main.cameraFollower.gameObject.transform.Find("Camera").transform.DOShakePosition(shakeDuration, shakeStrength, shakeVibrato, 15, false, true);
        }

        // Example: TileDuration 0.5 and iZoomOutDuration 2 move the follower fZoomoutLength back
        // over 1 s, then return it to cameraOriginZ in 0.0625 s.
        if (isZoomOut)
        {
            float zoomTime = 0.1f;
            zoomTime = TileDuration * iZoomOutDuration;
            main.cameraFollower.gameObject.transform.DOMoveZ(-fZoomoutLength, zoomTime).SetRelative(true).SetEase(Ease.Linear)
            .OnComplete(delegate () {
            main.cameraFollower.gameObject.transform.DOMoveZ(main.cameraOriginZ, TileDuration * 1 / 8)
              .OnComplete(delegate () {

              });
            });
        }

        // Creates the ready effect only when isReadyEffectExisted is false and a grab parent is
        // given. The effect is placed at this tile's world position, linked back through
        // objParent, and gets eff as a child when one is given.
        if (!isReadyEffectExisted && grab != null)
        {
            GameObject readyEffectObj = Resources.Load<GameObject>("ReadyEffect3");
            readyEffect = GameObject.Instantiate(readyEffectObj, grab.transform);
            readyEffect.GetComponent<ReadyEffect>().objParent = this.gameObject;
            readyEffect.transform.position = transform.position;
            if (eff != null)
            {
                GameObject.Instantiate(eff, readyEffect.transform);
            }
        }

    }

    public SpriteBackground.TYPE_TRANSITION changeBackground = SpriteBackground.TYPE_TRANSITION.NONE;
    public SpriteBackground.TYPE_TRANSITION lastChangeBackground = SpriteBackground.TYPE_TRANSITION.NONE;
    public float changeBgTime;
    public float changeBgAngle;
    public Sprite nextBg = null;
    /// <summary>
    /// Overwrites changeBgTime, and changeBgAngle for DINAMO_SPIN, only when the transition type
    /// differs from the last one seen. This way, values tuned after choosing a type survive later
    /// calls. Types without a case keep their previous values.
    /// </summary>
    public void ChangeBgDefaultValue () {
        if (lastChangeBackground == changeBackground) {
            return;
        }
        switch (changeBackground)
        {
            case SpriteBackground.TYPE_TRANSITION.DINAMO_SIMPLE:
                changeBgTime = 0.5f;
                break;
            case SpriteBackground.TYPE_TRANSITION.DINAMO_JUMP:
                changeBgTime = 0.9f;
                break;
            case SpriteBackground.TYPE_TRANSITION.DINAMO_SPIN:
                changeBgTime = 1f;
                changeBgAngle = 720;
                break;
            case SpriteBackground.TYPE_TRANSITION.FLASH:
                changeBgTime = 0.25f;
                break;
            default:
                break;
        }
        lastChangeBackground = changeBackground;
    }
    public TAIL_EFFECT tailEffect = TAIL_EFFECT.NONE;
    public TAIL_EFFECT lastTailEffect = TAIL_EFFECT.NONE;
    public float tailTileEffectDuration = 0;
    public float tailNextTileTime = 0;
   
    /// <summary>
    /// Same change-only rule as ChangeBgDefaultValue, which it runs first. Effect types without a
    /// case, such as TAIL_BACK_TO_MID, keep the previous target and timings, though lastTailEffect
    /// is still updated.
    /// </summary>
    public void UpdateTailTargetDefault () {
        ChangeBgDefaultValue();
        if (lastTailEffect == tailEffect) {
            return;
        }
        switch (tailEffect) {
            case TAIL_EFFECT.NONE:
                tailTartget = new Vector3(0, 0, 0);
                tailTileEffectDuration = 0;
                tailNextTileTime = 0;
            break;
            case TAIL_EFFECT.TAIL_RORATE:
                tailTartget = new Vector3(180, 0, 0);
                tailTileEffectDuration = 0.25f;
                tailNextTileTime = 0.05f;
            break;
            case TAIL_EFFECT.TAIL_RORATE_SAMETIME:
                tailTartget = new Vector3(180, 0, 0);
                tailTileEffectDuration = 0.35f;
                tailNextTileTime = 0f;
            break;
            case TAIL_EFFECT.TAIL_ZDOWN:
                tailTartget = new Vector3(0, 0, -2);
                tailTileEffectDuration = 0.25f;
                tailNextTileTime = 0.05f;
            break;
            case TAIL_EFFECT.TAIL_YDOWN:
                tailTartget = new Vector3(0, -1, 0);
                tailTileEffectDuration = 0.2f;
                tailNextTileTime = 0.05f;
            break;
            case TAIL_EFFECT.TAIL_YUP:
                tailTartget = new Vector3(0, 1, 0);
                tailTileEffectDuration = 0.2f;
                tailNextTileTime = 0.05f;
            break;
            case TAIL_EFFECT.TAIL_MID_PUNCH:
                tailTartget = new Vector3(0.4f, 0.8f, 0);
                tailTileEffectDuration = 0.25f;
                tailNextTileTime = 0.04f;
            break;
            case TAIL_EFFECT.TAIL_BACK_CROSS_TO_MID:
                tailTartget = new Vector3(1.4f, 2.4f, 0);
                tailTileEffectDuration = 0.25f;
                tailNextTileTime = 0.05f;
            break;
            case TAIL_EFFECT.TAIL_WINDING:
                tailTartget = new Vector3(0, 0.6f, 0f);
                tailTileEffectDuration = 0.4f;
                tailNextTileTime = 0.02f;
            break;
        }
        lastTailEffect = tailEffect;
    }

    /// <summary>
    /// Walks the next six tiles (offsets 1 to 6). It resets each existing one to its saved pose and
    /// then starts its tween. Tiles past the track end are skipped without waiting, and effect
    /// types with no case do nothing.
    /// </summary>
    IEnumerator TailEffect () {
        for (int i = 0; i < 6; ++i)
        {
            switch (tailEffect)
            {
                // Staggered wave: each tile waits tailNextTileTime after the one before it. With
                // the 0.05 s default, the sixth tile starts 0.25 s after the first.
                case TAIL_EFFECT.TAIL_RORATE:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.localRotation = Quaternion.Euler(getTile(1 + i).originRoration);
                        getTile(1 + i).transform.DORotate(tailTartget, tailTileEffectDuration, RotateMode.Fast);
                        yield return new WaitForSeconds(tailNextTileTime);
                    }
                    
                    break;
                // No wait between tiles, so all six flips start in the same frame.
                case TAIL_EFFECT.TAIL_RORATE_SAMETIME:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.localRotation = Quaternion.Euler(getTile(1 + i).originRoration);
                        getTile(1 + i).transform.DORotate(tailTartget, tailTileEffectDuration, RotateMode.Fast);
                    }
                    
                    break;
                case TAIL_EFFECT.TAIL_ZDOWN:
                    if(getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        getTile(1 + i).transform.DOPunchPosition(tailTartget, tailTileEffectDuration, 10, 1).SetEase(Ease.OutQuad);
                        yield return new WaitForSeconds(tailNextTileTime);
                    }
                    
                    break;
                case TAIL_EFFECT.TAIL_YDOWN:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        getTile(1 + i).transform.DOPunchPosition(tailTartget , tailTileEffectDuration, 3, 1).SetEase(Ease.InQuad);
                        yield return new WaitForSeconds(tailNextTileTime);
                    }
                    
                    break;
                case TAIL_EFFECT.TAIL_YUP:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        getTile(1 + i).transform.DOPunchPosition(tailTartget, tailTileEffectDuration, 3, 1);
                        yield return new WaitForSeconds(tailNextTileTime);
                    }
                    
                    break;
                // Three chained moves, each lasting a third of the duration: up by target.y, down
                // to 0.85 of that below the origin, then back. With y 0.6 and 0.4 s, the tile goes
                // to +0.6, then -0.51, then 0, at about 0.133 s per step. Earlier chain tweens are
                // killed first so two chains never drive one tile.
                case TAIL_EFFECT.TAIL_WINDING:
                    TileController tile = getTile(1 + i);
                    if (tile != null)
                    {
                        if (tile.currentMoveTween != null)
                            tile.currentMoveTween.Kill();
                        if (tile.currentMoveTween1 != null)
                            tile.currentMoveTween1.Kill();
                        if (tile.currentMoveTween2 != null)
                            tile.currentMoveTween2.Kill();
                        tile.transform.position = tile.originPos;
                        tile.currentMoveTween = tile.transform.DOMoveY(tile.originPos.y + tailTartget.y, tailTileEffectDuration / 3).SetEase(Ease.Linear).OnComplete(() => {
                            tile.currentMoveTween1 = tile.transform.DOMoveY(tile.originPos.y - tailTartget.y * 0.85f, tailTileEffectDuration / 3).OnComplete(() => {
                                tile.currentMoveTween2 = tile.transform.DOMoveY(tile.originPos.y, tailTileEffectDuration / 3).OnComplete(() => {
                                });
                            });
                        });
                        yield return new WaitForSeconds(tailNextTileTime);
                    }

                    break;
                // Adjacent tiles punch in opposite y directions. i = 0 (the next tile) punches
                // with -y, and i = 1 with +y, alternating outward; all start together.
                case TAIL_EFFECT.TAIL_MID_PUNCH:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        if ((i % 2) == 1)
                        {
                            getTile(1 + i).transform.DOPunchPosition(new Vector3(tailTartget.x, tailTartget.y, tailTartget.z), tailTileEffectDuration, 10, 1);
                        }
                        else
                        {
                            getTile(1 + i).transform.DOPunchPosition(new Vector3(tailTartget.x, -tailTartget.y, tailTartget.z), tailTileEffectDuration, 10, 1);
                        }
                    }
                    
                    break;
                // From() makes each tile fly in from world y -3.5 (even i) or 3.5 (odd i) to its
                // restored position. Any earlier move tween is killed first so it does not
                // override the new start.
                case TAIL_EFFECT.TAIL_BACK_TO_MID:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        if ((i % 2) == 0)
                        {
                            if (getTile(1 + i).currentMoveTween != null)
                                getTile(1 + i).currentMoveTween.Kill();
                            getTile(1 + i).currentMoveTween = getTile(1 + i).transform.DOMoveY(-3.5f, tailTileEffectDuration).From();
                        }
                        else
                        {
                            if (getTile(1 + i).currentMoveTween != null)
                                getTile(1 + i).currentMoveTween.Kill();
                            getTile(1 + i).currentMoveTween = getTile(1 + i).transform.DOMoveY(3.5f, tailTileEffectDuration).From();
                        }
                    }
                    
                    break;
                // Same alternation as TAIL_MID_PUNCH with the parity swapped: even i punches with
                // +y and odd i with -y.
                case TAIL_EFFECT.TAIL_BACK_CROSS_TO_MID:
                    if (getTile(1 + i) != null)
                    {
                        getTile(1 + i).transform.position = getTile(1 + i).originPos;
                        if ((i % 2) == 0)
                        {
                            getTile(1 + i).transform.DOPunchPosition(tailTartget, tailTileEffectDuration, 10, 1);
                        }
                        else
                        {
                            getTile(1 + i).transform.DOPunchPosition(new Vector3(tailTartget.x, -tailTartget.y, tailTartget.z), tailTileEffectDuration, 10, 1);
                        }
                    }
                    
                    break;
            }
            
        }
        yield return null;
    }
    /// <summary>
    /// Waits timeWaitting, then divides the beat duration by n when n is non-zero. n is then set to
    /// 1, so the loop spawns one unparented effect, scales it to 1 over effDuration, and waits one
    /// divided beat.
    /// </summary>
    IEnumerator CreateMoreEffect (int n, GameObject objSpawn, float timeWaitting, float effDuration) {
        var beatDuration = Track.BeatDuration;
        yield return new WaitForSeconds(timeWaitting);
        if (n == 0) {
            n = 1;
        } else {
            beatDuration = beatDuration / n;
        }
        n = 1;
        while (n > 0) {
            readyEffect = GameObject.Instantiate(objSpawn);
            readyEffect.GetComponent<ReadyEffect>().objParent = this.gameObject;
            readyEffect.transform.DOScale(1, effDuration).OnComplete(delegate() {
            });
                
            n -= 1;
            yield return new WaitForSeconds(beatDuration);
        }
    }

    /// <summary>
    /// Shows the tile, optionally runs the initial fade-in, and fires OnInitBegin. It does nothing
    /// if the tile has already reached InitBegin or any later state.
    /// </summary>
    public void TileInitBegin(bool anim)
    {
        if (TileState >= State.InitBegin)
        {
            return;
        }

        gameObject.SetActive(true);

        if (anim)
        {
            TileBeginFadeIn.InitFadeInAnimation(this);
        }

        TileState = State.InitBegin;
        Event.OnInitBegin.Invoke();
    }

    /// <summary>
    /// Can be called straight from Init, skipping InitBegin. Calling it after InitBegin still shows
    /// the tile and runs the full fade-in.
    /// </summary>
    public void TileBegin (bool anim)
    {
        if (TileState >= State.Begin)
        {
            return;
        }

        gameObject.SetActive(true);

        if (anim)
        {
            TileBeginFadeIn.FadeInAnimation(this);
        }
        
        TileState = State.Begin;
        Event.OnBegin.Invoke();
    }

    /// <summary>
    /// The jump view's prepare time is the time to turn FireAndIce.RotateAngle degrees at the
    /// previous tile's torque, or at this tile's own on the first tile. For example, 90 degrees at
    /// 180 degrees per second gives 0.5 s. Abs drops the sign of either value.
    /// </summary>
    public void TilePrepair()
    {
        if (TileState >= State.Prepair)
        {
            return;
        }

        TileState = State.Prepair;
        float fireAndIceAngle = main.FireAndIce.RotateAngle;
        TileController prevTile = getTile(-1);
        float duration = Mathf.Abs(fireAndIceAngle / ((prevTile == null) ? TorqueSpeed : prevTile.TorqueSpeed));
        if (JumpViewTransform != null)
        {
            JumpViewTransform.Prepaire(new float[] { duration });
        }

        Event.OnPrepair.Invoke();
    }

    /// <summary>
    /// TileState is set before the footprint animation, so the footprint sprite, chosen with the
    /// current footprintArmorial, is already in place. Speed-up animators on inactive children run
    /// too, since the search includes them.
    /// </summary>
    public void TileFootPrint()
    {
        if (TileState >= State.Footprint)
        {
            return;
        }

        if (PrepairAnim != null)
        {
            GameObject.Destroy(PrepairAnim.gameObject);
        }

        TileState = State.Footprint;
        if (GameplayController.i != null && GameplayController.i.ManualCameraMove != null)
        {
            GameplayController.i.ManualCameraMove.Lug(CameraLugForce);
        }
        FootPrintAnimation.AnimateFootPrint(this);
        foreach (TileSpeedUpAnimationController tileSpeedUpeController in this.GetComponentsInChildren<TileSpeedUpAnimationController>(true))
        {
            tileSpeedUpeController.Animate();
        }

        if (JumpViewTransform != null)
        {
            JumpViewTransform.JumpFinish();
        }

        if (CheckpointTransform != null)
        {
            CheckpointTransform.beChecked(true);
        }

        Event.OnFootPrint.Invoke();
        // Removes the effect added in Start and shows the plain sprite again, except on revival
        // checkpoints and the end tile.
        if (curEffect) 
            GameObject.Destroy(curEffect);
        if (!isRevival && SpriteType != TileType.EndTile)
            spImg.enabled = true;
        

    }

    /// <summary>
    /// Same sequence as the overload above, but passes isPerfect on to the footprint animation.
    /// </summary>
    public void TileFootPrint(bool isPerfect)
    {
        if (TileState >= State.Footprint)
        {
            return;
        }

        if (PrepairAnim != null)
        {
            GameObject.Destroy(PrepairAnim.gameObject);
        }

        TileState = State.Footprint;
        if (GameplayController.i != null && GameplayController.i.ManualCameraMove != null)
        {
            GameplayController.i.ManualCameraMove.Lug(CameraLugForce);
        }
        FootPrintAnimation.AnimateFootPrint(this, isPerfect);
        foreach (TileSpeedUpAnimationController tileSpeedUpeController in this.GetComponentsInChildren<TileSpeedUpAnimationController>(true))
        {
            tileSpeedUpeController.Animate();
        }

        if (JumpViewTransform != null)
        {
            JumpViewTransform.JumpFinish();
        }

        if (CheckpointTransform != null)
        {
            CheckpointTransform.beChecked(true);
        }

        Event.OnFootPrint.Invoke();
        if (curEffect)
            GameObject.Destroy(curEffect);
        if (!isRevival && SpriteType != TileType.EndTile)
            spImg.enabled = true;


    }

    /// <summary>
    /// OnEnd fires before the fade-out starts, and the checkpoint is then unchecked.
    /// </summary>
    public void TileEnd()
    {
        if (TileState >= State.End)
        {
            return;
        }

        TileState = State.End;
        Event.OnEnd.Invoke();
        TileEndFadeOut.AnimateFadeOut(this);

        if (CheckpointTransform != null)
        {
            CheckpointTransform.beChecked(false);
        }

      
    }

    public PreSubbeatController PreSubbeatTransform
    {
        get
        {
            if (_PreSubbeatTransform == null)
            {
                _PreSubbeatTransform = GetComponentInChildren<PreSubbeatController>();
            }
            return _PreSubbeatTransform;
        }
    }
    public void ClearPreSubbeat()
    {

    }
    private PreSubbeatController _PreSubbeatTransform;
    public int PreSubbeat = 0;

    [System.NonSerialized]
    public int Subbeat;
    private List<SubbeatController> _Subbeats;
    /// <summary>
    /// Built once on first access from the children present at that time. ActiveSubbeat removes
    /// entries from this cached list, so it shrinks as subbeats are used.
    /// </summary>
    public List<SubbeatController> Subbeats
    {
        get
        {
            if (_Subbeats == null)
            {
                _Subbeats = GetComponentsInChildren<SubbeatController>().OrderBy((subbeat) => subbeat.transform.GetSiblingIndex()).ToList();
            }
            return _Subbeats;
        }
    }


    public TileJumpViewController JumpViewTransform
    {
        get
        {
            if (_JumpViewTransform == null)
            {
                _JumpViewTransform = GetComponentInChildren<TileJumpViewController>();
            }
            return _JumpViewTransform;
        }
    }
    private TileJumpViewController _JumpViewTransform;

    public TileFreeRotateController FreeRotateTransform
    {
        get
        {
            if (_FreeRotateTransform == null)
            {
                _FreeRotateTransform = GetComponentInChildren<TileFreeRotateController>();
            }
            return _FreeRotateTransform;
        }
        set
        {
            _FreeRotateTransform = value;
        }
    }
    private TileFreeRotateController _FreeRotateTransform;
    /// <summary>
    /// Puts every mesh and sprite renderer under the tile, including inactive ones, on the Track
    /// sorting layer with the same order.
    /// </summary>
    public void SetOrderInLayer(int order)
    {
        foreach (MeshRenderer renderer in this.GetComponentsInChildren<MeshRenderer>(true))
        {
            renderer.sortingLayerName = "Track";
            renderer.sortingOrder = order;
        }
        foreach (SpriteRenderer renderer in this.GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.sortingLayerName = "Track";
            renderer.sortingOrder = order;
        }
    }

    /// <summary>
    /// Changes only the alpha of sprite renderers and keeps each one's RGB; mesh renderers are
    /// untouched.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        foreach (SpriteRenderer renderer in this.GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
        }
    }

    [System.NonSerialized]
    public Vector3 LocalTrackStartPosition;
    [System.NonSerialized]
    public Vector3 LocalTrackEndPosition;
    public float SpeedScale = 1f;
    public bool TouchDown = true;
    public TileType SpriteType;

    public ContactAngle contactAngle;
    /// <summary>
    /// Returns the tile's angle unless it is zero, in which case the track's default is used. The
    /// two getters below follow the same rule.
    /// </summary>
    public float ContactAngleRange
    {
        get
        {
            if(contactAngle._ContactAngle == 0)
            {
                return Track.contactAngle._ContactAngle;
            }
            return contactAngle._ContactAngle;
        }
    }
    public float ContactPerfectAngle
    {
        get
        {
            if (contactAngle._PerfectAngle == 0)
            {
                return Track.contactAngle._PerfectAngle;
            }
            return contactAngle._PerfectAngle;
        }
    }
    public float ContactGreatAngle
    {
        get
        {
            if (contactAngle._GreatAngle == 0)
            {
                return Track.contactAngle._GreatAngle;
            }
            return contactAngle._GreatAngle;
        }
    }
    public float FootprintExplodeScale = 1f;

    public bool CheckPoint;
    private TileCheckPointController _CheckpointTransform;
    public TileCheckPointController CheckpointTransform
    {
        get
        {
            if (_CheckpointTransform == null)
            {
                _CheckpointTransform = GetComponentInChildren<TileCheckPointController>();
            }
            return _CheckpointTransform;
        }
        set
        {
            _CheckpointTransform = value;
        }
    }
    /// <summary>
    /// A negative value, the default -1, makes CameraLugForce return the track's value. Zero or
    /// more overrides it.
    /// </summary>
    [System.NonSerialized]
    public float _cameraLugForce = -1;
    public float CameraLugForce
    {
        get
        {
            if (_cameraLugForce < 0f)
            {
                return Track.CameraLugForce;
            }
            else
            {
                return _cameraLugForce;
            }
        }
    }

    private State _TileState;
    /// <summary>
    /// Every assignment looks up View/Image again and resets its sprite from SpriteType, the new
    /// state and footprintArmorial. footprintArmorial therefore has to be set before the state
    /// change it should affect.
    /// </summary>
    public State TileState
    {
        get
        {
            return _TileState;
        }
        set
        {
            _TileState = value;

            Transform view = this.transform.Find("View/Image");
            SpriteRenderer spriteRenderer = view.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = TileSprite.GetSprite(SpriteType, _TileState, footprintArmorial);
        }
    }

    [System.NonSerialized]
    public FootprintArmorial footprintArmorial = FootprintArmorial.Normal;

    /// <summary>
    /// Snapshot of the tile's layout settings. FreeRotate is stored as a float in TileInfo.
    /// </summary>
    public TileInfo getInfo()
    {
        return new TileInfo { TileDirection = TileDirection, ImageRotation = ImageRotation, SpeedScale = SpeedScale, Jump = Jump, FreeRotate = FreeRotate, TouchDown = TouchDown, PreSubbeat = PreSubbeat, SpriteType = SpriteType };
    }
    public CameraPosition CameraOffset;
    private TrackController _Track;
    /// <summary>
    /// Cached on first access. GetComponentInParent also checks this object itself before its
    /// ancestors.
    /// </summary>
    public TrackController Track
    {
        get
        {
            if (_Track == null)
            {
                _Track = GetComponentInParent<TrackController>();
            }

            return _Track;
        }
    }

    /// <summary>
    /// Move tweens kept so TailEffect can kill a running move before starting another on the same
    /// tile.
    /// </summary>
    private Tweener currentMoveTween;
    private Tweener currentMoveTween1;
    private Tweener currentMoveTween2;

    PrepairAnimation PrepairAnim;

    /// <summary>
    /// Moves the tile to a dot over HalfCycleDuration divided by HeartBeatCount. For example, 1 s
    /// and 4 beats give 0.25 s per move. Any earlier move action is destroyed first so only one
    /// drives the position.
    /// </summary>
    private void SetPosition(Vector3 position)
    {
        Destroy(HeartBeatMoveAction);

        float duration = HalfCycleDuration / (HeartBeatCount * 1);

        Vector3 moveFrom = transform.position;
        Vector3 moveTo = position;

        HeartBeatMoveAction = TweenAction.addTweenAction(gameObject, (float value) =>
        {
            // Stops the move as soon as FireAndIce is on another tile.
            if (main.FireAndIce.Tile != this)
            {
                Destroy(HeartBeatMoveAction);
                return;
            }

            Vector3 newPosition = Vector3.Lerp(moveFrom, moveTo, value);

            // The heartbeat child's world position is saved before the tile moves and restored
            // after, so the dots stay fixed while their parent travels along them.
            Vector3 heartBeatPosition = HeartBeatTransform.transform.position;

            transform.position = newPosition;
            HeartBeatTransform.transform.position = heartBeatPosition;

            main.FireAndIce.SetCenterHeartBeat(newPosition);

        }, new Vector2(0, 1), duration, null);
    }

    /// <summary>
    /// The first tile only turns to TileDirection. Every other tile is turned to the parent's world
    /// direction plus its own, and placed Jump tile-lengths along that direction from
    /// LocalTrackStartPosition. For example, parent 90 and TileDirection 0 give direction (0, 1,
    /// 0); with TileSize 1 and Jump 2, the tile sits 2 units up from the start.
    /// </summary>
    public void SetPosition(float ParentWorldDirection)
    {
        if (getTile(-1) == null)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, TileDirection));
            return;
        }

        float direction = ParentWorldDirection + TileDirection;
        Vector3 directionVector = Quaternion.Euler(new Vector3(0, 0, direction)) * new Vector3(1, 0, 0);
        this.transform.localPosition = LocalTrackStartPosition + directionVector * Track.TileSize * Jump;
        this.transform.localRotation = Quaternion.Euler(0, 0, direction);
    }

    private TweenAction HeartBeatMoveAction;

    /// <summary>
    /// Returns null when the index falls outside the track. For example, offset -1 on tile 0 gives
    /// -1, which clamps to 0, so the result is null; offset 1 on the last of 10 tiles gives 10,
    /// which clamps to 9.
    /// </summary>
    public TileController getTile(int offset)
    {
        int tileIndex = this.Index + offset;

        if (Mathf.Clamp(tileIndex, 0, Track.Tiles.Length - 1) != tileIndex)
        {
            return null;
        }

        return Track.Tiles[tileIndex];
    }
}
