/*
 * Runs a looping demo track for the calibration screen and handles leaving it. Play removes any
 * current TrackPlayController and starts a chain of runs, each cloned from the hidden prefab. When
 * a run fails or completes, it is destroyed after a delay and the next run is built. The track
 * therefore repeats until Play is called again or the scene changes. BackButton returns to the
 * screen named in LastScreen, or to album selection when LastScreen is null or empty.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NaturallyCalibrateController : MonoBehaviour {

	public TrackPlayController PlayControllerPrefab;
    public SelectAlbumCoverAllController CoverAll;

    public float CompletedDelay = 3;

    /// <summary>
    /// Runs once in Start and is then reset, so work set by other code runs after this scene starts
    /// and not again.
    /// </summary>
    public static System.Action OnAwaked = delegate { };

	public static NaturallyCalibrateController i;
    public static string LastScreen;

    private TrackPlayController PlayController;
    /// <summary>
    /// Makes BackButton act only once, so repeated taps start one transition.
    /// </summary>
    private bool ClosedScene;

	private void Awake()
	{
		i = this;
		// The prefab stays inactive; only its clones play.
		PlayControllerPrefab.gameObject.SetActive(false);
        Play();
	}

	private void Start()
	{
		OnAwaked();
		OnAwaked = delegate { };
	}

    public void Play()
    {
        // Stops pending delayed teardowns, so an old run cannot destroy the new controller or
        // start a second chain.
        StopAllCoroutines();
        if (PlayController != null)
        {
            Destroy(PlayController.gameObject);
        }
        Action GenerateTrackAction = delegate { };
        // The delegate calls itself through the captured variable, so each fail or complete
        // callback builds the next run.
        GenerateTrackAction = delegate {
            GenerateTrack(() => GenerateTrackAction(), () => GenerateTrackAction());
        };
        GenerateTrackAction();
    }

	private void GenerateTrack(Action onFail, Action onComplete)
	{
		PlayController = Instantiate(PlayControllerPrefab, null, false);
        PlayController.FireAndIce.isClap = false;
		PlayController.gameObject.SetActive(true);
        PlayController.transform.SetSiblingIndex(PlayControllerPrefab.transform.GetSiblingIndex());

		PlayController.Init(0);
		PlayController.OnTotalInitialized += () =>
		{
			PlayController.OnStarted += () =>
			{
                // With an immortal stretch and no forward seek, play waits for the footprint on
                // the tile where that stretch starts; otherwise play starts at offset 0.
                if (PlayController.Track.ImmortalStart > 0 && PlayController.Track.Seek <= 0)
                {
                    int ImmortalFootPrintIndex = PlayController.Track.Seek + PlayController.Track.ImmortalStart;
                    PlayController.Track.Tiles[ImmortalFootPrintIndex].Event.OnFootPrint.AddListener(delegate
                    {
                        float CycleDuration = PlayController.Track.CycleDuration;
                        // Wraps time into the cycle to the range [-half, +half). For example, with
                        // CycleDuration 2 and 3.5 s elapsed, 3.5 % 2 = 1.5, which is at least 1,
                        // so the offset becomes -0.5.
                        float PassedDuration = (Time.time - PlayController.Track.TrackBeginTime) % CycleDuration;
                        if (PassedDuration >= (CycleDuration / 2))
                        {
                            PassedDuration -= CycleDuration;
                        }
                        PlayController.StartPlay(PassedDuration);
                    });
                }
                else
                {
                    PlayController.StartPlay(0);
                }
			};
			PlayController.BeginPlay();
		};
		// A failed run is removed after 1 second and a completed one after CompletedDelay; then
		// the chain continues.
		PlayController.OnFail += delegate {
            StartCoroutine(FuncGO.delayCoroutine(delegate
			{
				Destroy(PlayController.gameObject);
				onFail();
			}, 1));
		};
		PlayController.OnComplete += delegate {
            StartCoroutine(FuncGO.delayCoroutine(delegate
			{
				Destroy(PlayController.gameObject);
				onComplete();
            }, CompletedDelay));
		};
	}


    public void TapClap()
    {
        if (PlayController != null && PlayController.FireAndIce != null)
        {
            PlayController.FireAndIce.PlayClapSound();
        }
    }

    public void BackButton()
    {

        if (ClosedScene)
            return;
        ClosedScene = true;
        if (LastScreen != null && LastScreen.Length > 0)
        {
            if (LastScreen.Equals("Setting"))
            {
                // The cover animation starts at once, and the scene switch follows 0.4 seconds
                // later.
                StartCoroutine(FuncGO.delayCoroutine(() =>
                {
                        CoverAll.SetBackground(SettingController.GetBackgroundImage());
                        CoverAll.AnimOut();
                }, 0));
                StartCoroutine(FuncGO.delayCoroutine(() =>
                {
                    SceneSwitch.Setting();
                },0.4f));


            }
            else if (LastScreen.Equals("Select Song"))
            {
                // Read now, so both delayed callbacks use the same album.
                DanceTree.Album Album = SongList.danceTree.Albums[SelectSongController.AlbumID];

                StartCoroutine(FuncGO.delayCoroutine(() =>
                {
                    CoverAll.SetBackground(Album.GetBackground());
                    CoverAll.AnimOut();
                }, 0));

                StartCoroutine(FuncGO.delayCoroutine(() =>
                {
                    // The next scene's cover opens with the background that covered this one.
                    SelectSongController.OnAwaked = () =>
                    {
                        SelectSongController.i.CoverAll.SetBackground(Album.GetBackground());
                    };
                    // The completion callback lets the loaded scene activate.
                    SceneSwitch.SelectSong(delegate (float process) { }, delegate (AsyncOperation async) { async.allowSceneActivation = true; }, 0f);
                },0.4f));

            }
            else
            {
                // Any other value is loaded directly as a scene name.
                SceneManager.LoadScene(LastScreen);
            }
        }
        else
        {
            // When no LastScreen is set, album selection is loaded and shown once it wakes.
            SelectAlbumController.OnAwaked = () =>
            {
                SelectAlbumController.i.Show();
            };
            SceneSwitch.SelectAlbum(delegate { }, delegate (AsyncOperation async) { async.allowSceneActivation = true; }, 0.5f);
        }
    }
}
