/*
 * Runs one play of a rhythm track: it sets up the level, track and music, raises lifecycle
 * callbacks, and turns player presses into flips, claps, camera kicks and tile effects. InitLevel,
 * or Init through GoInit, wires the loaders, and OnTotalInitialized is raised by whichever of the
 * track handler and the music listener finishes second, once TrackLoaded and MusicLoaded are both
 * true. BeginPlay then starts rotation and the start audio loop, and StartPlay starts the music
 * and stops that loop. FlipFireAndIceDown, FlipFireAndIceUp and CheckJump handle input and share
 * the MissTap count and the camera tweeners.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;
using DG.Tweening;
public class TrackPlayController : MonoBehaviour {
	/// <summary>
	/// Every callback starts as an empty delegate, so it can be invoked without a null check even
	/// when nothing has subscribed.
	/// </summary>
	public System.Action OnTrackInitialized = delegate() {};
	public System.Action OnMusicInitialized = delegate() {};
	public System.Action OnTotalInitialized = delegate() {};
	public System.Action OnStarted = delegate() {};
	public System.Action OnPlayed = delegate() {};
	public System.Action<ScoreCountController.ScoreType> OnAddScore = delegate(ScoreCountController.ScoreType ScoreType) {};
    public System.Action OnFail = delegate() { };
    public System.Action OnComplete = delegate() { };

	public bool AutomaticPlay;
	public FireAndIceController FireAndIce;
	public LevelInitializer LevelInitializer;
	public TrackController Track;
    public TrackMusicPlayer TrackMusicPlayer;
    public TrackStartAudioPlayController StartAudioPlayer;
	public TrackTileGuideCircleController GuideCircle;
	public FireAndIceAutomaticPlay AutomaticPlayController;
    [SerializeField] private float maxRotate = 25;
    [SerializeField] private float maxZoom = 1.8f;
	/// <summary>
	/// Stays 1 until the track initializes, and is then set to the FootprintTime of the last tile.
	/// </summary>
	[System.NonSerialized] public float Duration = 1;
	/// <summary>
	/// Receives the current count of presses in a row that ended without a clap.
	/// </summary>
	public System.Action<int> OnMissTap = delegate(int count) {};
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static TrackPlayController i = null;
	[System.NonSerialized] public bool TrackLoaded = false;
	[System.NonSerialized] public bool MusicLoaded = false;
    public GameObject[] objsInitEffect;
    public ParticleSystem bgEffect;
    [System.NonSerialized]
    public bool isInitializedEffect = false;
    [SerializeField] public GameplayController gameplayController;
    [SerializeField] GameObject objBackGround;
    [SerializeField] public GameObject grab;
    public CameraFollower cameraFollower;
    Coroutine coroutine;
    /// <summary>
    /// Resting Z of the camera. GoInit overwrites it with the camera's actual Z, and every camera
    /// kick eases back to it.
    /// </summary>
    public float cameraOriginZ = -8.65f;
    public GameObject blueEff;
    public GameObject comboEff;
    public GameObject finishEffect;
    public GameObject greenEffect;
    public GameObject purleEffect;
    public GameObject redEffect;
    public GameObject scaleDown;
    public TutorialSceneController tutorialSceneController;
    /// <summary>
    /// Each kick is a short relative tween followed by a return tween that is created in its
    /// OnComplete, which is the "2" field. Both are kept so the next press can kill them before
    /// starting a new kick.
    /// </summary>
    Tweener lastTweenerScale;
    Tweener lastTweenerScale2;
    Tweener lastTweenerRorate;
    Tweener lastTweenerRorate2;
    /// <summary>
    /// Current kick strength. It is reset to 0.5 (Z) and 6 (degrees) at the start of a sub-beat run
    /// and multiplied by 0.9 on each later press, for example 0.5, 0.45, 0.405.
    /// </summary>
    float lastDelta = 0;
    float lastDeltaRorate = 0;
    int MissTap;
	void Awake(){
		i = this;
	}
	/// <summary>
	/// Waits one frame, then runs GoInit.
	/// </summary>
	IEnumerator WaitforInit(int Seek) {
		yield return null;
		GoInit (Seek);
	}
    public SpriteBackground SpriteBackground;
    /// <summary>
    /// Builds the level and track, places the start counter over the seek tile, and registers the
    /// track-ready handler. Music is not set up here. GoInit does that, and it skips this track
    /// setup whenever gameplayController is assigned.
    /// </summary>
    public void InitLevel(int Seek) {
        
        this.LevelInitializer.Init();

        this.Track = LevelInitializer.Track;

        if (gameplayController && this.Track)
        {
            // The counter is placed at the seek tile's x and 2 units above it.
            gameplayController.StartCount.xNewCountPos = Track.Tiles[Seek].transform.position.x;
            gameplayController.StartCount.yNewCountPos = Track.Tiles[Seek].transform.position.y + 2f;
        }
        else if (tutorialSceneController)
        {
            tutorialSceneController.startCountController.xNewCountPos = Track.Tiles[Seek].transform.position.x;
            tutorialSceneController.StartCount.yNewCountPos = Track.Tiles[Seek].transform.position.y + 2f;
        }

        // Captured by the handler so the setup inside it runs only once, even if OnInitialized is
        // raised both manually below and later by the track.
        bool TrackInitialized = false;
        if (Track != null)
        {
            Track.OnInitialized += () =>
            {
                if (!TrackInitialized)
                {
                    TrackInitialized = true;

                    GuideCircle.Init();

                    // Places FireAndIce on the tile at the track's own Seek.
                    FireAndIce.Tile = Track.Tiles[Track.Seek];
                    FireAndIce.Init();

                    Duration = Track.Tiles[Track.Tiles.Length - 1].FootprintTime;
                    StartAudioPlayer.Init();
                    OnTrackInitialized();
                    TrackLoaded = true;

                    // TrackLoaded was just set, so this only tests MusicLoaded. If the music
                    // loaded first, the total callback is raised here. Otherwise the music
                    // listener in GoInit raises it.
                    if (TrackLoaded && MusicLoaded)
                    {
                        OnTotalInitialized();
                    }
                }
            };
            // A track that is already initialized would not raise the event again, so the handler
            // is invoked directly.
            if (Track.Initialized)
            {
                Track.OnInitialized();
            }
        }
        else {
            // Without a track nothing further is set up, and Track.Init is not reached.
            return;
        }
       
        Track.Init(Seek);

        // When resuming from a non-zero seek in gameplay, passed tiles get their saved sprites
        // back. The loop runs up to playingInfo.Seek, not this method's Seek. The list is then
        // cleared so the same sprites are not applied again.
        if (Seek != 0 && gameplayController)
        {
            for (int i = 0; i < GameplayController.playingInfo.Seek; i++)
            {
                Track.Tiles[i].transform.Find("View/Image").GetComponent<SpriteRenderer>().sprite = GameplayController.playingInfo.listTilePassed[i];
            }
            GameplayController.playingInfo.listTilePassed.Clear();
        }
    }
	/// <summary>
	/// With no gameplayController, it repeats the track setup from InitLevel, placing the counter 2
	/// units left of the seek tile. In every case it then starts the music load, the over-rotation
	/// watcher and the finish listener, and resets the camera.
	/// </summary>
	private void GoInit(int Seek) {
        if (gameplayController == null)
        {
            this.LevelInitializer.Init();

            this.Track = LevelInitializer.Track;

            if (gameplayController && this.Track)
            {
                gameplayController.StartCount.xNewCountPos = Track.Tiles[Seek].transform.position.x-2;
            }else if (tutorialSceneController)
            {
                tutorialSceneController.startCountController.xNewCountPos = Track.Tiles[Seek].transform.position.x - 2;
            }

            bool TrackInitialized = false;
            if (Track != null)
            {
                Track.OnInitialized += () =>
                {
                    if (!TrackInitialized)
                    {
                        TrackInitialized = true;

                        GuideCircle.Init();

                        FireAndIce.Tile = Track.Tiles[Track.Seek];
                        FireAndIce.Init();

                        Duration = Track.Tiles[Track.Tiles.Length - 1].FootprintTime;
                        StartAudioPlayer.Init();
                        OnTrackInitialized();
                        TrackLoaded = true;

                        if (TrackLoaded && MusicLoaded)
                        {
                            OnTotalInitialized();
                        }
                    }
                };
                if (Track.Initialized)
                {
                    Track.OnInitialized();
                }
            }
            else
            {
                return;
            }
            Track.Init(Seek);
        }

        // Music-side half of the readiness check. It raises OnTotalInitialized if the track is
        // already loaded.
        this.TrackMusicPlayer.OnMusicDataLoaded.AddListener(() =>
        {
            
            OnMusicInitialized();
            MusicLoaded = true;

            if (TrackLoaded && MusicLoaded)
            {
                OnTotalInitialized();
            }
        });

        this.TrackMusicPlayer.Init();


        // A component is added at runtime only to run the listener below on its onUpdate event.
        // Destroying the component removes the check.
        OverScrollAction = gameObject.AddComponent<BlankBehaviour>();
        OverScrollAction.events.onUpdate.AddListener(() =>
        {
            // RotateAngle is multiplied by the negated laydau of TorqueSpeed, and the check fires
            // once the result drops below -180.
            if (-FuncMath.laydau(FireAndIce.TorqueSpeed) * FireAndIce.RotateAngle < -180)
            {
                // During an immortal intro, at seek 0 and before StartPlay, the angle is moved
                // back by 360 times the same factor, so the player cannot fail before the music
                // starts.
                if (Track.ImmortalStart > 0 && Track.Seek <= 0 && !Track.isStarted)
                {
                    FireAndIce.RotateAngle += -FuncMath.laydau(FireAndIce.TorqueSpeed) * 360;
                }
                else if (FireAndIce.StartCountController.StartCountComplete)
                {
                    OnFail();
                    Destroy(OverScrollAction);
                }
            }
        });

        // Finishing also removes the watcher, so a late overshoot cannot turn a completion into a
        // failure.
        FireAndIce.onFinishTrack.AddListener(() =>
        {
            OnComplete();
            Destroy(OverScrollAction);
        });

        if (cameraFollower)
        {

            cameraOriginZ = cameraFollower.gameObject.transform.position.z;
            cameraFollower.gameObject.transform.DORotate(new Vector3(0, 0, 0), 0.15f);
        }
        if (scaleDown)
        {
            // Unity's Destroy takes effect at the end of the frame, so the child count stays
            // stable while this loop walks the children by index.
            for (int i = 0; i < scaleDown.transform.childCount; i++)
            {
                Destroy(scaleDown.transform.GetChild(i).gameObject);
            }
        }
    }
    BlankBehaviour OverScrollAction;
    public void Init(int Seek) {
        GoInit(Seek);
    }
    public void BeginPlay() {
        // Game time stays frozen while rotation and automatic play are started. The callback
        // passed to FuncGO.JumpFrame with 5 restores it.
        Time.timeScale = 0;
        
        if(FireAndIce != null)
        {
            FireAndIce.StartRotate();
        }

        Track.enabled = true;
        if(AutomaticPlay && AutomaticPlayController != null)
            AutomaticPlayController.StartPlay();
        StartCoroutine(FuncGO.JumpFrame(() =>
        {
            Time.timeScale = 1;
            // TrackBeginTime is recorded only after time scale is back to 1.
            Track.TrackBeginTime = Time.time;
            Track.isBegan = true;
            StartAudioPlayer.Play();
    		OnStarted();
        }, 5));
        if(FireAndIce != null)
            FireAndIce.StartCountController.BeginGame();
	}
	/// <summary>
	/// Setting isStarted ends the intro angle wrap in the over-rotation watcher.
	/// StartAudioPlayer.Stop destroys that component, which ends its note loop.
	/// </summary>
	public void StartPlay(float offset) {
		if(Track.FirstTileAudio != null)
			TrackMusicPlayer.BackgroundAudioSource.PlayOneShot(Track.FirstTileAudio);
		TrackMusicPlayer.Play(offset);
		FireAndIce.StartCountController.StartGame(offset);
		Track.TrackStartTime = Time.time;
        Track.isStarted = true;
        StartAudioPlayer.Stop();
		OnPlayed();
    }
    /// <summary>
    /// Each fixed step lerps from the current position toward a target offset on Z by target. t
    /// grows by 0.005 per step, so the loop stops after about 200 steps. Because each lerp starts
    /// from the already moved position, the approach speeds up.
    /// </summary>
    IEnumerator ScaleTo(GameObject movedObject , float target, float duration)
    {
        float t = 0;
        Vector3 targetPos = movedObject.transform.position + new Vector3(0, 0,target);

        while (true)
        {
            yield return new WaitForFixedUpdate();
            t += 0.005f;
            if (t >= 1)
            {
                break;
            }
            movedObject.transform.position = Vector3.Lerp(movedObject.transform.position, targetPos, t);
        }
    }
    /// <summary>
    /// Handles a press and returns true only when it produced a clap. A press can be consumed by a
    /// pending pre-subbeat or sub-beat on the current tile instead of flipping.
    /// </summary>
    public bool FlipFireAndIceDown()
    {
        bool isPerfect = false;
        if (!FireAndIce.Flipable)
        {
            return false;
        }
        bool hasEffectClap = false;

        // On the last tile there is no next tile, which skips all flip logic below.
        TileController nextTile = FireAndIce.Tile.Index >= FireAndIce.Tile.Track.Tiles.Length - 1 ? null : FireAndIce.Tile.Track.Tiles[FireAndIce.Tile.Index + 1];
        if (nextTile != null)
        {
            if (FireAndIce.Tile.PreSubbeat > 0 || FireAndIce.Tile.getTile(1).PreSubbeat > 0)
            {
                float delta = 0.5f;
                float deltaRotate = 6;
                // If the current tile has no PreSubbeat, the next tile's count decides. The kick
                // is reset to full strength when that tile's PreSubbeat equals its transform's
                // Subbeat, and otherwise decays by 0.9.
                if (FireAndIce.Tile.PreSubbeat == 0)
                {
                    if (FireAndIce.Tile.getTile(1).PreSubbeat == FireAndIce.Tile.getTile(1).PreSubbeatTransform.Subbeat)
                    {
                        lastDelta = delta;
                        lastDeltaRorate = deltaRotate;
                    }
                    else
                    {
                        lastDelta *= 0.9f;
                        lastDeltaRorate *= 0.9f;
                    }
                }
                else
                {
                    if (FireAndIce.Tile.PreSubbeat == FireAndIce.Tile.PreSubbeatTransform.Subbeat)
                    {
                        lastDelta = delta;
                        lastDeltaRorate = deltaRotate;
                    }
                    else
                    {
                        lastDelta *= 0.9f;
                        lastDeltaRorate *= 0.9f;
                    }

                }

                FireAndIce.Tile.presubbeatPressed++;
                // Once presses reach PreSubbeat - 1 on a tile that has pre-subbeats, the camera
                // eases elastically back to rest. For example, with PreSubbeat 4, presses 1 and 2
                // kick and press 3 onward resets. While only the next tile has pre-subbeats, the
                // kick branch is always taken.
                if (FireAndIce.Tile.presubbeatPressed >= FireAndIce.Tile.PreSubbeat - 1 && FireAndIce.Tile.PreSubbeat != 0)
                {
                    // Any running kick or return tween is killed first, so competing tweens never
                    // drive the camera at the same time.
                    if(lastTweenerRorate != null)
                    {
                        lastTweenerRorate.Kill();
                        lastTweenerRorate = null;
                    }
                    if (lastTweenerRorate2 != null)
                    {
                        lastTweenerRorate2.Kill();
                        lastTweenerRorate2 = null;
                    }
                    if (lastTweenerScale != null)
                    {
                        lastTweenerScale.Kill();
                        lastTweenerScale = null;
                    }
                    if (lastTweenerScale2 != null)
                    {
                        lastTweenerScale2.Kill();
                        lastTweenerScale2 = null;
                    }
                    cameraFollower.gameObject.transform.DOMoveZ(cameraOriginZ, 0.45f).SetEase(Ease.OutElastic);
                    cameraFollower.gameObject.transform.DORotate(new Vector3(0, 0, 0), 0.45f).SetEase(Ease.OutElastic);
                }
                else
                {
                    if (lastTweenerRorate != null)
                    {
                        lastTweenerRorate.Kill();
                        lastTweenerRorate = null;
                    }
                    if (lastTweenerRorate2 != null)
                    {
                        lastTweenerRorate2.Kill();
                        lastTweenerRorate2 = null;
                    }
                    if (lastTweenerScale != null)
                    {
                        lastTweenerScale.Kill();
                        lastTweenerScale = null;
                    }
                    if (lastTweenerScale2 != null)
                    {
                        lastTweenerScale2.Kill();
                        lastTweenerScale2 = null;
                    }
                    // Kick: move Z by twice lastDelta and roll by lastDeltaRorate over 0.05 s,
                    // relative to the current pose, then ease back to rest over 0.28 s.
                    lastTweenerScale = cameraFollower.gameObject.transform.DOMoveZ(lastDelta * 2, 0.05f).SetRelative(true).OnComplete(() =>
                    {
                        lastTweenerScale2 = cameraFollower.gameObject.transform.DOMoveZ(cameraOriginZ, 0.28f).SetEase(Ease.InQuad);
                    });
                    lastTweenerRorate = cameraFollower.gameObject.transform.DORotate(new Vector3(0, 0, lastDeltaRorate), 0.05f).SetRelative(true).OnComplete(() =>
                    {
                        lastTweenerRorate2 = cameraFollower.gameObject.transform.DORotate(new Vector3(0, 0, 0), 0.28f).SetEase(Ease.InQuad);
                    });
                }

            }
            // Cases are tried in order. A pending pre-subbeat claps without flipping, pending
            // sub-beats or heartbeat dots clap without flipping, and only otherwise a TouchDown
            // next tile triggers a flip.
            if (FireAndIce.Tile.PreSubbeat > 0 && FireAndIce.Tile.PreSubbeatTransform != null && FireAndIce.Tile.PreSubbeatTransform.Subbeat > 0)
			{
				FireAndIce.Tile.ActivePreSubbeat (true);
                FireAndIce.Clap();
                hasEffectClap = true;
            }
			else if(FireAndIce.Tile.Subbeats.Count > 0 || (FireAndIce.Tile.HeartBeatTransform != null && FireAndIce.Tile.HeartBeatTransform.Dots.Count - 1 > FireAndIce.Tile.HeartBeatJump))
			{
				FireAndIce.Tile.ActiveSubbeat ();
				FireAndIce.Tile.ActiveHeartBeat ();
                FireAndIce.Clap();
                hasEffectClap = true;
            }
			else if (nextTile.TouchDown)
			{
				FireAndIce.Tile.ActivePreSubbeat (true);
				FireAndIce.Tile.ActiveHeartBeat ();
				// Flip fills isPerfect through ref, and the footprint below uses it.
				bool Clap = FireAndIce.Flip (ref isPerfect);
				if (Clap) {
					FireAndIce.Clap ();
                    hasEffectClap = true;
                }
				FireAndIce.SetEnd (FireAndIce.Tile, -1);
				FireAndIce.Tile.ActiveSubbeat ();
				FireAndIce.Tile.ActiveHeartBeat ();
				FireAndIce.Tile.ActivePreSubbeat(!Clap);
			}
        }
        // Tile progress runs only when the current tile has no pre-subbeat left to play. The tiles
        // ahead are offset from the current one, for example BeginTile 3 and InitTile 2 give
        // offsets 4 and 2, plus the next tile.
        if (FireAndIce.Tile.PreSubbeat == 0 || FireAndIce.Tile.PreSubbeatTransform.Subbeat <= 0)
        {
            // Tiles at or before the seek tile get no footprint.
            if (FireAndIce.Tile.Index > Track.Seek)
            {
                FireAndIce.Tile.TileFootPrint(isPerfect);
            }
            TileController tileInitBegin = FireAndIce.Tile.getTile(Track.BeginTile + Track.InitTile - 1);
            if (tileInitBegin != null)
            {
                tileInitBegin.TileInitBegin(true);
            }

            TileController tileBegin = FireAndIce.Tile.getTile(Track.BeginTile - 1);
            if (tileBegin != null)
            {
                tileBegin.TileBegin(true);
            }

            TileController tileNext = FireAndIce.Tile.getTile(1);
            if(null != tileNext)
            {
                tileNext.TilePrepair();
            }
            // Clap feedback: spectrum pulse, background effect, tile punch and tap effect. The
            // objsInitEffect objects are switched on only by the first clap, guarded by
            // isInitializedEffect.
            if (hasEffectClap && bgEffect)
            {
                if (gameplayController)
                {
                    gameplayController.SpectrumLive.View.SetSpectrumViaBeat();
                }
                Instantiate(bgEffect, objBackGround.transform);
                FireAndIce.Tile.getTile(1);
                TileController tileNext2 = FireAndIce.Tile.getTile(2);
                FireAndIce.Tile.transform.DOPunchScale(new Vector3(-0.1f, 0.18f, 1), 0.35f, 3, 0.1f);
                if (grab)
                {
                    ShowEffectTap(grab);
                }
                if (!isInitializedEffect)
                {
                    foreach (GameObject initEffect in objsInitEffect)
                    {
                        initEffect.SetActive(true);
                    }
                    isInitializedEffect = true;
                }

            }
        }
        // Presses without a clap accumulate, and a clap clears the count.
        if (hasEffectClap)
        {
            MissTap = 0;
        }
        else
        {
            MissTap++;
        }

        // A negative signed angle also clears the count, even when no clap happened.
        if (-FuncMath.laydau(FireAndIce.TorqueSpeed) * FireAndIce.RotateAngle < 0)
        {
            MissTap = 0;
        }

        // Misses are reported only on tiles without pre-subbeats, and both branches raise
        // OnMissTap with the same count.
        if (MissTap >= 1 && !(FireAndIce.Tile.PreSubbeat > 0))
        {
            if (nextTile != null && !nextTile.TouchDown)
                OnMissTap(MissTap);
            else
                OnMissTap(MissTap);
        }

        if (hasEffectClap)
            return true;
		return false;
    }
    /// <summary>
    /// Later checks override earlier ones, so a tile with PreSubbeat above 0 always gets the combo
    /// effect. A TouchDown tile of Normal type gets null. The effect is created through the tile at
    /// grab.
    /// </summary>
    void ShowEffectTap(GameObject tap)
    {
        GameObject effectTap = null;
        if (FireAndIce.Tile.SpriteType == TileController.TileType.Normal && !FireAndIce.Tile.TouchDown)
        {
            effectTap = greenEffect;
        }
        if (FireAndIce.Tile.SpriteType == TileController.TileType.Jump)
        {
            effectTap = purleEffect;
        }
        if (FireAndIce.Tile.SpriteType == TileController.TileType.Down)
        {
            effectTap = redEffect;
        }
        if (FireAndIce.Tile.SpriteType == TileController.TileType.Up)
        {
            effectTap = blueEff;
        }
        if (FireAndIce.Tile.SpriteType == TileController.TileType.EndTile)
        {
            effectTap = finishEffect;
        }
        if (FireAndIce.Tile.PreSubbeat > 0)
        {
            effectTap = comboEff;
        }
        FireAndIce.Tile.CreateEffect(0, 0, grab, effectTap);
    }
    /// <summary>
    /// WaitForSecondsRealtime ignores time scale. After the wait, the tutorial pauses for a hold
    /// prompt when the current tile's pre-subbeat transform is at count - 1.
    /// </summary>
    IEnumerator StartDelayPause(float waitTime, int count)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        if (FireAndIce.Tile.PreSubbeatTransform.Subbeat != 0)
        {
            if (FireAndIce.Tile && FireAndIce.Tile.PreSubbeat > 0 && FireAndIce.Tile.PreSubbeatTransform.Subbeat == count - 1)
            {
                tutorialSceneController.Pause();
                tutorialSceneController.HoldGuide.ShowTap();
                tutorialSceneController.startCountController.DisableGo();
                yield break;
            }
        }
    }
    /// <summary>
    /// Runs a flip only while the left mouse button is held. Sub-beat cases are skipped, bgEffect
    /// is played in place rather than instantiated, and nothing is returned.
    /// </summary>
    public void CheckJump()
    {
        if (!FireAndIce.Flipable)
        {
            return;
        }
        TileController nextTile = FireAndIce.Tile.Index >= FireAndIce.Tile.Track.Tiles.Length - 1 ? null : FireAndIce.Tile.Track.Tiles[FireAndIce.Tile.Index + 1];
        if (!Input.GetMouseButton(0))
        {
            return;
        }
        bool hasEffectClap = false;

        FireAndIce.Tile.ActivePreSubbeat(true);
        FireAndIce.Tile.ActiveHeartBeat();
        bool Clap = FireAndIce.Flip();
        if (Clap)
        {
            FireAndIce.Clap();
            hasEffectClap = true;
        }
        FireAndIce.SetEnd(FireAndIce.Tile, -1);
        FireAndIce.Tile.ActiveSubbeat();
        FireAndIce.Tile.ActiveHeartBeat();
        FireAndIce.Tile.ActivePreSubbeat(!Clap);

        if (FireAndIce.Tile.PreSubbeat == 0 || FireAndIce.Tile.PreSubbeatTransform.Subbeat <= 0)
        {
            if (FireAndIce.Tile.Index > Track.Seek)
            {
                FireAndIce.Tile.TileFootPrint();
            }
            TileController tileInitBegin = FireAndIce.Tile.getTile(Track.BeginTile + Track.InitTile - 1);
            if (tileInitBegin != null)
            {
                tileInitBegin.TileInitBegin(true);
            }

            TileController tileBegin = FireAndIce.Tile.getTile(Track.BeginTile - 1);
            if (tileBegin != null)
            {
                tileBegin.TileBegin(true);
            }

            TileController tileNext = FireAndIce.Tile.getTile(1);
            if (null != tileNext)
            {
                tileNext.TilePrepair();
            }
            if (hasEffectClap && bgEffect)
            {
                bgEffect.Play();
                FireAndIce.Tile.getTile(1);
                TileController tileNext2 = FireAndIce.Tile.getTile(2);
                FireAndIce.Tile.transform.DOPunchScale(new Vector3(-0.3f, 0.15f, 1), 0.15f, 3, 0.1f);
                if (grab)
                {
                    ShowEffectTap(grab);
                }
                if (!isInitializedEffect)
                {
                    foreach (GameObject initEffect in objsInitEffect)
                    {
                        initEffect.SetActive(true);
                    }
                    isInitializedEffect = true;
                }

            }
        }
        if (hasEffectClap)
        {
            MissTap = 0;
        }
        else
        {
            MissTap++;
        }

        if (-FuncMath.laydau(FireAndIce.TorqueSpeed) * FireAndIce.RotateAngle < 0)
        {
            MissTap = 0;
        }

        if (MissTap >= 1 && !(FireAndIce.Tile.PreSubbeat > 0))
        {
            if (nextTile != null && !nextTile.TouchDown)
                OnMissTap(MissTap);
            else
                OnMissTap(MissTap);
        }
    }
    /// <summary>
    /// Release handler that acts only when a next tile exists and is not TouchDown. Misses are not
    /// counted here, but a clap still resets MissTap.
    /// </summary>
    public bool FlipFireAndIceUp() {
		if (!FireAndIce.Flipable) {
			return false;
		}
        bool hasEffectClap = false;
        TileController nextTile = FireAndIce.Tile.Index >= FireAndIce.Tile.Track.Tiles.Length - 1 ? null : FireAndIce.Tile.Track.Tiles[FireAndIce.Tile.Index + 1];
		if (nextTile != null && !nextTile.TouchDown) {
			// A next tile whose pre-subbeat run is complete (Subbeat equals PreSubbeat) is entered
			// only if Flip succeeds, and its pre-subbeat is then deactivated.
			if (nextTile.PreSubbeat > 0 && nextTile.PreSubbeatTransform != null && nextTile.PreSubbeatTransform.Subbeat == nextTile.PreSubbeat) {
				// The tile held before Flip receives the pre-subbeat and heartbeat activation,
				// while the calls after it use FireAndIce.Tile as it is after Flip.
				TileController CurrentTile = FireAndIce.Tile;
				if (FireAndIce.Flip ()) {
					FireAndIce.Clap ();
                    hasEffectClap = true;
					CurrentTile.ActivePreSubbeat (true);
					CurrentTile.ActiveHeartBeat ();
					FireAndIce.SetEnd (FireAndIce.Tile, -1);
					FireAndIce.Tile.ActiveSubbeat ();
					FireAndIce.Tile.ActiveHeartBeat ();
					FireAndIce.Tile.ActivePreSubbeat(false);
				}
			} else {
				// Otherwise a flip requires a next tile without pre-subbeats and a current tile
				// already footprinted or at or before the seek. A Jump tile flips regardless.
				if (nextTile.PreSubbeat == 0 && (FireAndIce.Tile.TileState == TileController.State.Footprint || FireAndIce.Tile.Index <= FireAndIce.Tile.Track.Seek)) {
					FireAndIce.Tile.ActivePreSubbeat (true);
					FireAndIce.Tile.ActiveHeartBeat ();
					bool Clap = FireAndIce.Flip ();
					if (Clap) {
						FireAndIce.Clap ();
                        hasEffectClap = true;
                    }
					FireAndIce.SetEnd (FireAndIce.Tile, -1);
					FireAndIce.Tile.ActiveSubbeat ();
					FireAndIce.Tile.ActiveHeartBeat ();
					FireAndIce.Tile.ActivePreSubbeat(!Clap);
				} else if (FireAndIce.Tile.SpriteType == TileController.TileType.Jump) { 
					FireAndIce.Tile.ActivePreSubbeat (true);
					FireAndIce.Tile.ActiveHeartBeat ();
					bool Clap = FireAndIce.Flip ();
					if (Clap) {
						FireAndIce.Clap ();
                        hasEffectClap = true;
                    }
					FireAndIce.SetEnd (FireAndIce.Tile, -1);
					FireAndIce.Tile.ActiveSubbeat ();
					FireAndIce.Tile.ActiveHeartBeat ();
					FireAndIce.Tile.ActivePreSubbeat(!Clap);
				}
			}
        }
        if (FireAndIce.Tile.PreSubbeat == 0 || FireAndIce.Tile.PreSubbeatTransform.Subbeat <= 0)
        {
            if (FireAndIce.Tile.Index > Track.Seek)
            {
                FireAndIce.Tile.TileFootPrint();
            }
            TileController tileInitBegin = FireAndIce.Tile.getTile(Track.BeginTile + Track.InitTile - 1);
            if (tileInitBegin != null)
            {
                tileInitBegin.TileInitBegin(true);
            }

            TileController tileBegin = FireAndIce.Tile.getTile(Track.BeginTile - 1);
            if (tileBegin != null)
            {
                tileBegin.TileBegin(true);
            }

            TileController tileNext = FireAndIce.Tile.getTile(1);
            if (null != tileNext)
            {
                tileNext.TilePrepair();
            }
        }

        if (hasEffectClap)
        {
            ShowEffectTap(grab);
            MissTap = 0;
            return true;
        }
        return false;
	}

	/// <summary>
	/// Forwards the score type to OnAddScore subscribers.
	/// </summary>
	public void AddScore(ScoreCountController.ScoreType ScoreType){
		OnAddScore(ScoreType);
	}
}
