/*
 * Drives the song detail panel of the song selection screen. UpdateView fills the texts for the
 * song at SongID in the selected album, swaps between the play button and the lock view with
 * delayed animations, and starts that song's music. SetMode, the unlock actions and SetClapSound
 * all lead back into UpdateView. PlayButton loads the track and then the gameplay scene behind a
 * loading screen, and spends a key only after both loads succeed. Work handed over from Bridge
 * callbacks goes through the ExecuteOnMainThread queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SongViewController : MonoBehaviour
{
    /// <summary>
    /// Index into the Songs of the album chosen by SelectSongController.AlbumID; the Song property
    /// reads through it.
    /// </summary>
    public int SongID;

    public ShakingTextController NameText;
    public Text AuthorText;
    public Text BPMText;
    public Text ScoreText;
    public Text EasyText, HardText;

    public Button EasyButton, HardButton;

    public Transform SfxButton, CalibrateButton;
    public Spine.Unity.SkeletonGraphic SfxButtonSpineAnimation, CalibrateButtonSpineAnimation;

    public SongViewButtonController PlayButtonController;
    public SelectSongSymmetrySpectrumController SpectrumView;
    public SongViewLockController LockViewController;

    public Animator anim;

    /// <summary>
    /// False until the first animated UpdateView. It picks the short InitButtonDelay when no button
    /// is showing yet, and the longer SwitchButtonPeriod when one button must leave before the
    /// other enters. Nothing in this class sets it back to false.
    /// </summary>
    private bool ButtonShowed;
    private float InitButtonDelay = 0.07f, SwitchButtonPeriod = 0.4f;

    /// <summary>
    /// Looked up afresh on every access, so it follows the current SongID and the selected album.
    /// </summary>
    public DanceTree.Song Song { get { return SongList.danceTree.Albums[SelectSongController.AlbumID].Songs[SongID]; } }


    private void Awake()
    {
        // ButtonClicked is static, so clearing it here lets a newly awoken panel accept a play tap
        // even if an earlier instance left it set.
        ButtonClicked = false;
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Execute on main; the queue is locked because callbacks may enqueue from another thread.
        lock (ExecuteOnMainThread)
            while (ExecuteOnMainThread.Count > 0)
                ExecuteOnMainThread.Dequeue().Invoke();
    }

    /// <summary>
    /// Prepares the lock view and play button, hides both corner buttons until AnimIn brings them
    /// in, and builds the spectrum lines.
    /// </summary>
    public void Init()
    {
        LockViewController.Init();
        PlayButtonController.Init();

        SfxButton.gameObject.SetActive(false);
        CalibrateButton.gameObject.SetActive(false);

        SpectrumView.Init();
    }

    /// <summary>
    /// The corner buttons appear after 0.08 s and 0.15 s respectively. ClearTracks drops whatever
    /// was playing, then the one-shot entry clip is followed by the looping idle.
    /// </summary>
    public void AnimIn()
    {
        anim.SetBool("show", true);
        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            SfxButton.gameObject.SetActive(true);
            SfxButtonSpineAnimation.AnimationState.ClearTracks();
            SfxButtonSpineAnimation.AnimationState.SetAnimation(0, "in_button_short", false);
            SfxButtonSpineAnimation.AnimationState.AddAnimation(0, "idle_button_short", true, 0);

        }, 0.08f));

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CalibrateButton.gameObject.SetActive(true);
            CalibrateButtonSpineAnimation.AnimationState.ClearTracks();
            CalibrateButtonSpineAnimation.AnimationState.SetAnimation(0, "in_button_short", false);
            CalibrateButtonSpineAnimation.AnimationState.AddAnimation(0, "idle_button_short", true, 0);
        }, 0.15f));
    }

    /// <summary>
    /// The exit clips start 0 s and 0.07 s apart and the buttons stay active; the lock view and
    /// play button are hidden at once.
    /// </summary>
    public void AnimOut()
    {
        anim.SetBool("show", false);

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            SfxButtonSpineAnimation.AnimationState.SetAnimation(0, "out_button_short", false);
        }, 0));

        StartCoroutine(FuncGO.delayCoroutine(() =>
        {
            CalibrateButtonSpineAnimation.AnimationState.SetAnimation(0, "out_button_short", false);
        }, 0.07f));

        LockViewController.Hide();
        PlayButtonController.Hide();
    }

    public void UpdateView(int SongID, bool Anim = true)
    {
        this.SongID = SongID;
        DanceTree.Song Song = this.Song;

        NameText.SetText(Song.SongName);
        NameText.StartMove();

        AuthorText.text = Song.Author;
        BPMText.text = "BPM : " + Song.BPM;

        // Shows the stored score for the current mode, formatted by FuncScore.
        int Score = (ModePref.mode == ModePref.Mode.Easy) ? Song.EasyScorePreference.value : Song.HardScorePreference.value;
        ScoreText.text = FuncScore.ScoreToString(Mathf.RoundToInt(Score));

        EasyText.text = Song.EasyRate.ToString();
        HardText.text = Song.HardRate.ToString();

        //Mode difficult
        bool Easy = (ModePref.mode == ModePref.Mode.Easy);
        EasyButton.gameObject.SetActive(Easy);
        HardButton.gameObject.SetActive(!Easy);

        // Any status other than Available counts as locked.
        if (Song.status != DanceTree.Song.SongStatus.Available)
        {
            LockViewController.UpdateView();

            // With Anim false, only the texts and the lock view text change; no button is shown or
            // hidden, and ButtonShowed keeps its value.
            if (Anim)
            {
                if (!ButtonShowed)
                {
                    // StopAllCoroutines cancels any show still pending from an earlier call, and
                    // also AnimIn's delayed button entries if they have not run yet.
                    StopAllCoroutines();
                    StartCoroutine(FuncGO.delayCoroutine(() =>
                    {
                        LockViewController.Show();
                    }, InitButtonDelay));
                }
                else
                {
                    // Switching from an available song: the play button leaves first and the lock
                    // view appears 0.4 s later.
                    StopAllCoroutines();
                    PlayButtonController.Hide();
                    StartCoroutine(FuncGO.delayCoroutine(() =>
                    {
                        LockViewController.Show();
                    }, SwitchButtonPeriod));
                }
                ButtonShowed = true;
            }
        }
        else
        {
            if (Anim)
            {
                if (!ButtonShowed)
                {
                    StopAllCoroutines();
                    StartCoroutine(FuncGO.delayCoroutine(() =>
                    {
                        PlayButtonController.Show();
                    }, InitButtonDelay));
                }
                else
                {
                    StopAllCoroutines();
                    // Mirror case: the lock view leaves and the play button appears after
                    // SwitchButtonPeriod.
                    LockViewController.Hide();
                    StartCoroutine(FuncGO.delayCoroutine(() =>
                    {
                        PlayButtonController.Show();
                    }, SwitchButtonPeriod));
                }
                ButtonShowed = true;
            }
        }

        // Music is requested on every UpdateView, including refreshes from SetMode and the unlock
        // actions, not only when the song changes.
        AudioClip BackgroundMusic = Song.GetBackgroundMusic();

        SelectSongController.i.BackgroundMusic.PlayMusic(BackgroundMusic);
    }
    /// <summary>
    /// Static guard against starting two loads. In the shown code it is set when a load begins and
    /// cleared only on load failure or in Awake.
    /// </summary>
    public static bool ButtonClicked = false;
    public void PlayButton(bool Trial)
    {
        if (ButtonClicked) return;

        // At least one key is needed to start; the key is subtracted only after the gameplay scene
        // loads, so a failed track load costs nothing.
        if (PlayLifePref.GetFullKey() > 0)
        {
            ButtonClicked = true;

            GameplayLoadingController LoadingController = GameplayLoadingController.CreateLoading(SelectSongController.i.PopupCanvas.transform);
            DanceTree.Album Album = SongList.danceTree.Albums[SelectSongController.AlbumID];
            Sprite BackgroundSprite = Album.GetBackground();
            LoadingController.SetBackground(BackgroundSprite);
            StartCoroutine(FuncGO.delayCoroutineRealtime(new System.Action(() =>
            {
                if (Trial)
                    Bridge.instance.TryPressed(Song.SongName, ModePref.mode);
                Song.LoadTrack((process) =>
                {
                    // Track loading fills 0 to 99 percent; for example, progress 0.25 gives
                    // 0.2475, shown as 25. Scene loading covers only the last percent; for
                    // example, 0.2 gives 0.992, shown as 99.
                    float LoadProcess = Mathf.Lerp(0, 0.99f, process);
                    LoadingController.SetPercentage(Mathf.RoundToInt(LoadProcess * 100));
                }, (success, messsage) =>
                {
                    if (success)
                    {
                        // Reached only after the track has loaded. The gameplay scene's completion
                        // callback receives the AsyncOperation used below.
                        GameplayController.GameplayCount = 0;
                        SceneSwitch.Gameplay((process) =>
                        {
                            float LoadProcess = Mathf.Lerp(0.99f, 1.0f, process);
                            LoadingController.SetPercentage(Mathf.RoundToInt(LoadProcess * 100));

                        }, (async) =>
                        {
                            // The play session is reset to this song, and one key is spent here
                            // after both loads have succeeded.
                            GameplayController.playingInfo.ResetValue();
                            GameplayController.playingInfo.SongID = SongID;

                            PlayLifePref.AddFullKey(-1);

                            if (LoadingController != null)
                                LoadingController.HideBackground();
                            SelectSongController.i.BackgroundMusic.StopMusic(Duration: 0.5f);
                            // Activation waits 0.5 s, the same length as the music fade started
                            // just above.
                            StartCoroutine(FuncGO.delayCoroutine(() =>
                            {
                                // Assigning an empty handler first drops any earlier subscribers.
                                // The added handler runs on the next cover change: it slows the
                                // covers to two-thirds speed, applies the album background, then
                                // replaces itself with an empty handler so it fires only once.
                                SelectAlbumCoverAllController.OnCoverChange = () =>
                                    {

                                    };
                                SelectAlbumCoverAllController.OnCoverChange += () =>
                                    {
                                        SelectAlbumCoverAllController.i.SpeedScale(2.0f / 3.0f);
                                        SelectAlbumCoverAllController.i.SetBackground(BackgroundSprite);
                                        SelectAlbumCoverAllController.i.background.SetAllDirty();
                                        SelectAlbumCoverAllController.OnCoverChange = () =>
                                        {

                                        };
                                    };
                                async.allowSceneActivation = true;
                            }, 0.5f));
                        }, Trial);
                    }
                    else
                    {
                        // The guard is cleared so the player can retry. The failure message is
                        // shown on the can't-load view and reported to Bridge.
                        ButtonClicked = false;
                        if (LoadingController != null)
                            LoadingController.Hide();
                        SelectSongController.i.CantLoadView.SetBackground(BackgroundSprite);
                        SelectSongController.i.CantLoadView.Show(messsage);
                        Bridge.instance.DownloadSongFailed(Song.SongName, ModePref.mode, messsage);
                    }
                });
            }), 0.5f));
        }
        else
        {
            // With no keys left, only a popup is shown and no load starts.
            NotEnoughKeyPopupController.ShowPopup();
        }
    }

    /// <summary>
    /// Mode is global, so the refresh changes the shown score and difficulty button;
    /// SelectSongController is also told through NewSongsButton.
    /// </summary>
    public void SetMode(bool easy)
    {
        if (easy)
        {
            ModePref.mode = ModePref.Mode.Easy;
        }
        else
        {
            ModePref.mode = ModePref.Mode.Hard;
        }

        UpdateView(SongID);

        SelectSongController.i.NewSongsButton();
        anim.SetTrigger("mode switch");
    }

    public void Calibrate()
    {
        NaturallyCalibrateController.LastScreen = "Select Song";
        SceneSwitch.Calibrate();
    }

    public void SetClapSound(bool on)
    {
        UpdateView(SongID);
    }

    /// <summary>
    /// Bridge receives the event to raise later. Its listener only enqueues work, so the reward
    /// video and, on success, a trial PlayButton run from Update.
    /// </summary>
    public void Try()
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() =>
        {
            // Uses the same lock object as Update's drain, so enqueue and dequeue never overlap.
            lock (ExecuteOnMainThread)
            ExecuteOnMainThread.Enqueue(() =>
            {
                GlobalFunction.ShowVideoReward(() =>
                {
                }, (success) =>
                {
                    if (success)
                    {
                        PlayButton(true);
                    }
                });
            });
        });
        Bridge.instance.TrySongPressed(unityEvent);
    }

    public void UnlockCoin()
    {
        // A balance equal to the price is enough; for example, 100 coins for a 100-coin song
        // leaves 0 after the unlock.
        if (CoinPref.getCoin() >= Song.CoinPrice)
        {
            CoinPref.addCoin(-Song.CoinPrice);
            SetSongAvailable();
            CoinViewController.UpdateUIAll(0f, 0.6f);
        }
        else
        {
            NotEnoughCoinPopupController.ShowPopup();
        }
    }

    /// <summary>
    /// Each completed video adds one to the song's video count. With a VideoAdsPrice of 3, the
    /// first two videos only refresh the view and the third unlocks the song.
    /// </summary>
    public void UnlockAds()
    {
        GlobalFunction.ShowVideoReward(() =>
        {
        }, (success) =>
        {
            if (success)
            {
                Song.VideoAdsPreference.value += 1;

                if (Song.VideoAdsPreference.value >= Song.VideoAdsPrice)
                {
                    SetSongAvailable();
                }
                else
                {
                    UpdateView(SongID);
                }
            }
        });
    }

    /// <summary>
    /// The status change makes the following UpdateView take the available branch, which swaps the
    /// lock view for the play button with animation; the song list buttons are refreshed first.
    /// </summary>
    private void SetSongAvailable()
    {
        Song.status = DanceTree.Song.SongStatus.Available;
        SelectSongController.i.SongsButton.UpdateView();
        UpdateView(SongID);
    }

    /// <summary>
    /// Shared between Try's listener and Update; every access locks on the queue itself.
    /// </summary>
    public Queue<Action> ExecuteOnMainThread = new Queue<Action>();
}
