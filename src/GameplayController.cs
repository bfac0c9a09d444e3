/*
 * Runs one play session of a track. Awake wires the TrackPlayController's events (initialization,
 * scoring, miss taps, fail, complete) to the HUD controllers and initializes the level from the
 * static playingInfo seek, and Start begins play once the music data has loaded. Update advances
 * the progress bar while play runs. GameOver and Complete share the _DoneGame flag, so only the
 * first ending takes effect. Game over may offer a save-me view that reloads the scene from the
 * latest checkpoint, carrying the seek, passed tile sprites and earlier scores over in static
 * state.
 */
using System; //Action
using System.IO; //Path
using System.Collections; //IEnumerator
using System.Collections.Generic; //List

using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI; //Text
public class GameplayController : MonoBehaviour {

	public Image BackgroundImage;
	public Text SongName;
	public Text SongRate;
	public TrackPlayController PlayController;
	public ManualCameraMoveController ManualCameraMove;
	public SubDanceController SubDance;

	public static List<UnityEngine.Object> ResourcesObject = new List<UnityEngine.Object>();
	public ScoreLiveSpectrumController 		ScoreLiveSpectrum;
	public SpectrumLiveController			SpectrumLive;
	public BoundaryLiveSpectrumController	BoundaryLiveSpectrum;

	public SpeedChangeBlinkController SpeedChangeBlink;
	public TimeCountController 		TimeCountView;
	public ScoreCountController 	ScoreCount;
	public PerfectCountViewController PerfectCount;
	public StartCountController		StartCount;
	public SubbeatUIViewController	SubbeatCount;
	public PauseUIController		PauseUI;
	public OverloadController		OverLoadView;
	public TrialBuyController		TrialBuyView;
	public List<SaveMeController>	SaveMe;

	public GameOverController		GameOverUI;
	public GameCompleteController	GameCompleteUI;


	public SelectAlbumCoverAllController CoverAll;


	public RectTransform PopupCanvas;


	/// <summary>
	/// Static, so it keeps counting across scene reloads; it is incremented only for non-preview
	/// sessions.
	/// </summary>
	static public int GameplayCount = 0;
	/// <summary>
	/// One-shot hook: invoked at the end of Awake, then replaced with an empty action so each
	/// subscriber runs once.
	/// </summary>
	static public Action OnAwaked = () => {};
	void Awake(){
		PlayController.FireAndIce.isClap	= ClapSoundPref.isClapOn();

		MainGameController.BackgroundImage = BackgroundImage;

		if(!isPreview){
			GameplayCount ++;
		}


		// Set before the handlers below, which reach the HUD through i.
		i = this;

		PlayController.OnTrackInitialized += () => {
			// The countdown is skipped only for an immortal start with no seek, the same condition
			// Start uses to choose immortal play.
			if(PlayController.Track.ImmortalStart <= 0 || PlayController.Track.Seek > 0){
				if(StartCount != null)	StartCount.Init(PlayController);
			}
			if(ScoreCount != null)	ScoreCount.Init();

			// Progress starts at the tile fraction, e.g. resuming at tile 50 of 200 tiles gives
			// 0.25.
			currentAmount = (float)PlayController.FireAndIce.Tile.Index / PlayController.Track.Tiles.Length;
			TimeCountView.SetAmount(currentAmount);

			ManualCameraMove.ApplyMove(PlayController,true);

			if(SubDance != null && SubDance.gameObject.activeInHierarchy){
				SubDance.Init(PlayController.Track,PlayController.FireAndIce);
			}
		};

		PlayController.InitLevel(playingInfo.Seek);

		// A fresh start waits for the PrepairPlay coroutine before Init; a checkpoint resume calls
		// Init at once.
		if(playingInfo.Seek == 0) StartCoroutine(PlayController.FireAndIce.PrepairPlay(() => {
			PlayController.Init(playingInfo.Seek);
		}));
		else PlayController.Init(playingInfo.Seek);

		if(playingInfo.lastCheckpointBackground != null){
			PlayController.SpriteBackground.imgBackground.sprite = playingInfo.lastCheckpointBackground;
			PlayController.SpriteBackground.sptBg2.sprite = playingInfo.lastCheckpointBackground;
		}
		PlayController.OnAddScore += (ScoreCountController.ScoreType ScoreType) => {
			// Only Perfect adds 1 to the perfect counter; other score types add 0, while every
			// type reaches ScoreCount.
			i.PerfectCount.AddPerfect((ScoreType == ScoreCountController.ScoreType.Perfect) ? 1 : 0);
			i.ScoreCount.AddScore(ScoreType);
		};




		SongList.danceTree.Albums[SelectSongController.AlbumID].LastPlayPreference.value = playingInfo.SongID;

		// DateTime ticks are 100 ns, so dividing by TicksPerMillisecond gives local time in
		// milliseconds.
		long curLocalTimeMillisec = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		playingInfo.Song.LastPlayTime = curLocalTimeMillisec;

		SongName.text = playingInfo.Song.SongName;
		SongRate.text = ModePref.mode == ModePref.Mode.Easy ? GameLanguage.getText("SongModeEasy") + " " + playingInfo.Song.EasyRate : GameLanguage.getText("SongModeHard") + " " + playingInfo.Song.HardRate;

		InitMissTap();

		PlayController.OnFail += () => {
			GameOver();
		};
		PlayController.OnComplete += () => {
			Complete();
		};

		OnAwaked();
		OnAwaked = () => {};
	}

	public void Pause(){
		Pausing = true;
		Time.timeScale = 0;
		PlayController.TrackMusicPlayer.Pause();
	}
	public void Resume(){
		Time.timeScale = 1;
		PlayController.TrackMusicPlayer.Resume();
		Pausing = false;
	}

	void Start(){
		// OnStarted is subscribed inside the deferred callback and before BeginPlay, so the
		// handler is in place when play begins.
		PlayController.TrackMusicPlayer.OnMusicDataLoaded.AddListener(() => {
			StartCoroutine(FuncGO.JumpFrame(() => {
				PlayController.OnStarted += () => {
					bool isImmortalStart = PlayController.Track.ImmortalStart > 0 && PlayController.Track.Seek <= 0;
					if(isImmortalStart){
						// With an immortal start, real play begins on the footprint of tile Seek +
						// ImmortalStart.
						int immortalFootPrintIndex = PlayController.Track.Seek + PlayController.Track.ImmortalStart;
						PlayController.Track.Tiles[immortalFootPrintIndex].Event.OnFootPrint.AddListener(() => {
							float cycleDuration = PlayController.Track.CycleDuration;
							// Phase within the beat cycle, shifted into [-cycle/2, cycle/2): with
							// cycle 0.5 s and 1.4 s elapsed, 1.4 % 0.5 = 0.4 ≥ 0.25, so StartPlay
							// gets -0.1.
							float lastElapse = (Time.time - PlayController.Track.TrackBeginTime) % cycleDuration;
							if(lastElapse >= cycleDuration / 2)	lastElapse -= cycleDuration;
							PlayController.StartPlay(lastElapse);
						});
					}else{
						PlayController.StartPlay(0f);
					}
					if(!isImmortalStart && StartCount != null)	StartCount.StartCount();
				};

				PlayController.BeginPlay();
			},5));
		});
	}

	float currentAmount = 0;

	public void FlipFireAndIceDown(){
		if(_DoneGame || Pausing)	return;
		PlayController.FlipFireAndIceDown();
	}
	public void FlipFireAndIceUp(){
		if(_DoneGame || Pausing)	return;
		PlayController.FlipFireAndIceUp();
	}

	/// <summary>
	/// Counts of 1 or 2 have no effect, 3 gives a short blink, 4 a longer one; 4 or more after the
	/// countdown has finished ends the game through the overload view.
	/// </summary>
	void InitMissTap(){
		var MissTapColor = FuncStr.parseColor("ee4c4c");
		PlayController.OnMissTap += (int MissTap) => {
			if(MissTap == 1 || MissTap == 2){

			}else if(MissTap == 3){
				i.SpeedChangeBlink.Blink(MissTapColor,.5f,.2f);

			}else if(MissTap == 4){
				i.SpeedChangeBlink.Blink(MissTapColor,1,.2f);
			}
			if(MissTap >= 4 && PlayController.FireAndIce.StartCountController.StartCountComplete){
				OverLoadView.gameObject.SetActive(true);
				GameOver();
			}
		};
	}

	/// <summary>
	/// The bar grows at 1/totalTime per second but is capped at the tile fraction: with a 100 s
	/// track it gains 0.01 per second and stops at 0.15 while the player is on tile 30 of 200.
	/// </summary>
	void Update(){
		if(PlayController.FireAndIce.StartCountController.StartCountComplete && !_DoneGame){
			float totalTime = PlayController.Track.Tiles[PlayController.Track.Tiles.Length - 1].FootprintTime;
			float amountPerSecond = 1 / totalTime;
			PlayedTime += Time.deltaTime;
			float tileAmount = ((float)PlayController.FireAndIce.Tile.Index / PlayController.Track.Tiles.Length);
			currentAmount = Mathf.Min(currentAmount + amountPerSecond * Time.deltaTime,tileAmount);
			TimeCountView.SetAmount(currentAmount);
		}
	}
	[NonSerialized]
	public float 	PlayedTime		= 0;
	public bool 	isPreview		= false;
	[NonSerialized]
	public bool 	Pausing			= false;
	bool 			GameStarted		= false;

	/// <summary>
	/// Disables flipping so input has no effect after the game ends.
	/// </summary>
	void StopGame(){
		PlayController.FireAndIce.Flipable = false;
		PlayController.TrackMusicPlayer.Stop(7);
	}
	[NonSerialized]
	public bool _DoneGame = false;
	/// <summary>
	/// The _DoneGame guard makes repeated calls, and a Complete after a GameOver, return
	/// immediately.
	/// </summary>
	public void GameOver(){
		if(_DoneGame)	return;
		_DoneGame = true;

		PlayController.FireAndIce.FailAnimation.enabled = true;
		StopGame();

		// Trial sessions show only the buy view, after 1 s of real time, with no save-me or EXP.
		if(playingInfo.Trial){
			StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
				TrialBuyView.Show(false);
			},1f));
			return;
		}

		// Save-me is offered only when the score is positive and SaveMeCount still indexes into
		// SaveMe, so the list length limits how many times it can be used.
		SaveMeController saveMeView = (ScoreCount.Score <= 0) ? null : (playingInfo.SaveMeCount >= this.SaveMe.Count) ? null : this.SaveMe[playingInfo.SaveMeCount];

		StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
			bool haveCheckPoint = false;
			// Searches backwards from the current tile, including it and tile 0, for any
			// checkpoint.
			for(int j=PlayController.FireAndIce.Tile.Index; j>=0; j--){
				if (PlayController.Track.Tiles[j].CheckPoint)	{
					haveCheckPoint = true;
					break;
				}
			}
			if(saveMeView != null && haveCheckPoint){
				bool SaveMeFinish = false;
				//Use SaveMeView
				saveMeView.Show(() => {
					// Both callbacks check SaveMeFinish, so only the first one to fire acts.
					if(SaveMeFinish)	return;


					SaveMeFinish = true;

					// Seek becomes the latest checkpoint index at or before the current tile, or 0
					// if none is found.
					playingInfo.Seek = 0;
					for(int j=PlayController.FireAndIce.Tile.Index; j>=0; j--){
						if (PlayController.Track.Tiles[j].CheckPoint)	{
							playingInfo.Seek = j;
							break;
						}
					}
					playingInfo.SaveMeCount ++;
					// Sprites are appended; listTilePassed is emptied only by ResetValue.
					for(int j=0; j<playingInfo.Seek; j++){
						playingInfo.listTilePassed.Add(PlayController.Track.Tiles[j].transform.Find("View/Image").GetComponent<SpriteRenderer>().sprite);
					}
					ScoreCountController.InitScoresValue = new List<FuncScore.Value>();
					// One score per tile landed on up to the checkpoint, one per pre-subbeat on tiles that have them.
					int scoreCount = PlayController.Track.Tiles.Skip(1).Take(playingInfo.Seek).Sum(t => Mathf.Max(1, t.PreSubbeat));
					// E.g. Seek 3 with tiles 1 to 3 having PreSubbeat 0, 2, 0 gives 1 + 2 + 1 = 4
					// copied scores.
					for(int j=0; j<scoreCount; j++){
						ScoreCountController.InitScoresValue.Add(ScoreCount.ScoresValue[j]);
					}

					i.CoverAll.SpeedScale((float)(1/1.5));
					i.CoverAll.SetBackground(i.BackgroundImage.sprite);
					i.CoverAll.AnimOut();
					

					StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
						// When the scene is ready, OnCoverChange is reset and given a handler that
						// clears itself after its first run, then activation is allowed.
						SceneSwitch.Gameplay(delegate (float process) {

						}, delegate (AsyncOperation async) {
							SelectAlbumCoverAllController.OnCoverChange = () => {};
							SelectAlbumCoverAllController.OnCoverChange += () => {
								SelectAlbumCoverAllController.i.SpeedScale((float)(1/1.5));
								SelectAlbumCoverAllController.i.SetBackground(BackgroundImage.sprite);
								SelectAlbumCoverAllController.OnCoverChange = () => {};
							};
							async.allowSceneActivation = true;
						},false);
					}, .4f));
					Bridge.instance.SaveMe(playingInfo.Song.SongName, ModePref.mode, playingInfo.Seek);
				},() => {
					if(SaveMeFinish)	return;
					SaveMeFinish = true;
					CalculateEXP();
					GameOverUI.Show();
				});
			}else{
				CalculateEXP();
				GameOverUI.Show();
			}
		}, 1.2f));
	}



	/// <summary>
	/// EXP starts at -1, so it is computed and added to the user's total at most once per session;
	/// trials get 0.
	/// </summary>
	public void CalculateEXP(){
		if(EXP >= 0)	return;
		if(playingInfo.Trial){
			EXP = 0;
			return;
		}
		float TotalTile = PlayController.Track.Tiles.Length - 1;
		float maxPerfect = 0;
		// Tile 0 is skipped; each other tile counts its PreSubbeat if positive, else 1, e.g.
		// PreSubbeats 0, 3, 0 give 5.
		for(int j=1; j<PlayController.Track.Tiles.Length; j++){
			if (PlayController.Track.Tiles[j].PreSubbeat > 0) {
				maxPerfect += PlayController.Track.Tiles[j].PreSubbeat;
			}else{
				maxPerfect++;
			}
		}
		// Progress, perfect rate and best-combo rate, each roughly a 0 to 1 fraction.
		EXP = FuncUserLevel.GetEXP(
			PlayController.FireAndIce.Tile.Index / TotalTile,
			i.ScoreCount.Perfect / maxPerfect,
			i.ScoreCount.BestCombo / maxPerfect
			);
		UserLevelList.EXP.value += EXP;
	}
	[NonSerialized]
	public int EXP = -1;
	[NonSerialized]
	public int RewardDiamond;
	public void Complete(){
		if(_DoneGame)	return;
		_DoneGame = true;

		StopGame();
		TimeCountView.SetAmount(1);

		CalculateEXP();
		float TotalTile = PlayController.Track.Tiles.Length - 1;
        // Unlike CalculateEXP, the diamond ratios divide by the tile count rather than the
        // subbeat-weighted maximum.
        RewardDiamond = FuncUserLevel.GetRewardDiamond(i.ScoreCount.Perfect / TotalTile, i.ScoreCount.BestCombo / TotalTile);
		if(playingInfo.Trial){
			StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
				TrialBuyView.Show(true);
			},1f));
			return;
		}

		// The completion UI appears after 2.3 s of real time.
		StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
			GameCompleteUI.Init();
			GameCompleteUI.Show();
		},1f + 1.3f));
	}

	/// <summary>
	/// Shows the pause UI when the application goes to the background.
	/// </summary>
	void OnApplicationPause(bool pause){
		if(pause)	PauseUI.Show();
	}

	public void Replay(){
		i.CoverAll.SetBackground(i.BackgroundImage.sprite);
		i.CoverAll.AnimOut();
		
		// ClearPlayInfo resets the seek and save-me state, so the reloaded scene starts from tile
		// 0; the trial flag is passed through to the scene switch.
		StartCoroutine(FuncGO.delayCoroutineRealtime(() => {
			ClearPlayInfo();
			SceneSwitch.Gameplay(delegate (float process) {

			}, delegate (AsyncOperation async) {
				SelectAlbumCoverAllController.OnCoverChange = () => {};
				SelectAlbumCoverAllController.OnCoverChange += () => {
					SelectAlbumCoverAllController.i.SpeedScale((float)(1/1.5));
					SelectAlbumCoverAllController.i.SetBackground(BackgroundImage.sprite);
					SelectAlbumCoverAllController.OnCoverChange = () => {};
				};
				async.allowSceneActivation = true;
			},playingInfo.Trial);
		}, .5f));
	}

	public bool IsReplayable(){
		// Replay is allowed only while PlayLifePref.GetFullKey() is positive.
		if(PlayLifePref.GetFullKey() > 0)	return true;
		return false;
	}

	public void SelectSongMenu(){
		i.CoverAll.SetBackground(i.BackgroundImage.sprite);
		i.CoverAll.AnimOut();
		SceneSwitch.SelectSong(delegate (float loadingAmount) {

		}, delegate (AsyncOperation async) {
			SelectAlbumCoverAllController.OnCoverChange = () => {};
			SelectAlbumCoverAllController.OnCoverChange += () => {
				SelectAlbumCoverAllController.i.SetBackground(BackgroundImage.sprite);
				SelectAlbumCoverAllController.OnCoverChange = () => {};
			};
			async.allowSceneActivation = true;
		}, .5f);
	}

	public void GameCompleteShow(){
		GameCompleteUI.Show();
	}
	public void GameCompleteHide(){
		GameCompleteUI.AnimOut();
	}

	/// <summary>
	/// Static per-session state that survives scene reloads and tells the next Awake where and how
	/// to start.
	/// </summary>
	public class LevelPlayingInfo{
		public int SongID;
		public List<Sprite> listTilePassed = new List<Sprite>();
		public int Seek = 0;
		public int SaveMeCount = 0;
		public bool Trial = false;
		public Sprite lastCheckpointBackground;
		/// <summary>
		/// Looked up on each access from the currently selected album, so it follows changes to
		/// SelectSongController.AlbumID.
		/// </summary>
		public DanceTree.Song Song{
			get{
				return SongList.danceTree.Albums[SelectSongController.AlbumID].Songs[SongID];
			}
		}
		/// <summary>
		/// SongID and Trial are kept; only the resume state is cleared.
		/// </summary>
		public void ResetValue(){
			Seek = 0;
			SaveMeCount = 0;
			listTilePassed.Clear();
			lastCheckpointBackground = null;
		}
	}
	static public GameplayController	i;					//static self
	static public LevelPlayingInfo	playingInfo = new LevelPlayingInfo();

	static double realTime = double.NaN;
	/// <summary>
	/// Seconds since the first call: ticks divided by 10,000 × 1,000 give seconds, and the first
	/// call records the base and returns 0.
	/// </summary>
	static public double GetTime(){
		double now = System.DateTime.Now.Ticks / (double)(System.TimeSpan.TicksPerMillisecond * 1000);
		if(double.IsNaN(realTime))	realTime = now;
		return now - realTime;
	}

	/// <summary>
	/// Returns the same shared instance after resetting it, and also drops the carried-over
	/// checkpoint scores.
	/// </summary>
	static public LevelPlayingInfo ClearPlayInfo(){
		LevelPlayingInfo info		= GameplayController.playingInfo;
		playingInfo.ResetValue();
		ScoreCountController.InitScoresValue = null;
		return info;
	}
}
