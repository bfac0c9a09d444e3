/*
 * Tests of the album and song menus and of the tutorial, driven through GameTest's helpers on a
 * fresh save. Each test loads a scene by name after Start, calls button handlers directly, then
 * checks which UI objects are active, the texts on screen, coins, keys, saved preferences, and the
 * status of albums and songs in SongList.danceTree. Tutorial tests go through Play, which steps
 * one frame at a time and presses or releases the mouse the way a player would, keeping the
 * pressed state in held between calls.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// AlbumID is set to 0 before Start so the menus open on album 0; the 1.5 s wait lets the
    /// loaded scene finish starting before anything is checked.
    /// </summary>
    static void Open(string scene) { SelectSongController.AlbumID = 0; Start(); SceneManager.LoadScene(scene); Wait(1.5f); }

    static SongViewController View { get { return Find<SongViewController>(); } }

    /// <summary>
    /// Tests change a song's status, rank or preferences through this before opening a screen, so
    /// the screen reads the changed values.
    /// </summary>
    static DanceTree.Song Song(int i) { return SongList.danceTree.Albums[0].Songs[i]; }

    static SelectSongButtonController[] Rows()
    {
        // Sorting by SongID makes Rows()[i] song i, since album 0's ten rows carry ids 0 to 9.
        return SelectSongController.i.SongsButton.GetComponentsInChildren<SelectSongButtonController>().OrderBy(b => b.SongID).ToArray();
    }

    /// <summary>
    /// The 1 s wait lets the song view show the selected song's details before they are checked.
    /// </summary>
    static void Select(int song) { Rows()[song].ButtonClicked(); Wait(1); }

    /// <summary>
    /// activeInHierarchy is false when any parent is hidden, so an object under a closed panel does
    /// not count as shown.
    /// </summary>
    static bool Shown(Component c) { return c.gameObject.activeInHierarchy; }

    /// <summary>
    /// held keeps the pause branch from pressing again on every frame while the button is already
    /// down.
    /// </summary>
    bool held;
    void Press(bool down) { EngineHost.SetMouseButton(0, down); held = down; }

    // Plays the lesson on screen as a player would: a tap on each beat, a hold over a jump, taps for a pre-subbeat
    // count, a press to go on when the game pauses; no taps on or after tile stopAt.
    void Play(float seconds, int stopAt = 99, Action each = null)
    {
        // One step per frame at 60 frames a second, so Play(25) runs 1500 frames.
        for (int f = 0; f < seconds * 60; f++)
        {
            var fi = TrackPlayController.i.FireAndIce;
            // next is null on the last tile, which turns off the beat branch.
            var next = fi.Tile.getTile(1);
            bool up = false;
            // A pause is ended by a single press. During a pre-subbeat count, a tap is given every
            // tenth frame and released after that frame's step.
            if (TutorialSceneController.i.Pausing) { if (!held) Press(true); }
            else if (fi.Tile.PreSubbeat > 0 && fi.Tile.PreSubbeatTransform.Subbeat > 0) { if (f % 10 == 0) { Press(true); up = true; } }
            else if (next != null && fi.Tile.Index < stopAt && Math.Abs(-fi.RotateAngle / fi.TorqueSpeed * 60 - 1) <= 0.5f)
            {
                // The condition above reads the degrees left to the next tile as frames: at 300
                // degrees a second with 5 degrees to go, that is 5 / 300 * 60 = 1 frame, so the
                // press lands one frame before the ball arrives. A next tile without TouchDown is
                // reached by letting go. Otherwise the press is released after one frame, unless
                // the tile after next is a release tile; then the button stays down over the jump.
                if (!next.TouchDown) Press(false);
                else { Press(true); up = next.getTile(1) == null || next.getTile(1).TouchDown; }
            }
            // each runs after the input is set and before the step, so it sees the state that the
            // input is about to be judged against.
            if (each != null) each();
            EngineHost.Step();
            if (up) Press(false);
        }
    }

    [Fact]
    public void TutorialPlaysLessonsInOrderWithGuidesToCongratulationThenSongs()
    {
        // On a fresh save, tapping past the start scene leads into the tutorial's first lesson.
        Start(); Tap(); Wait(3);
        var tut = TutorialSceneController.i;
        var guides = UnityEngine.Object.FindObjectsOfType<TutorialTileGuideController>();
        // Exactly two tile guides are showing at the start of the first lesson.
        Assert.Equal(2, guides.Count(g => g.anim.GetBool("show")));
        Assert.Contains("Tap when the ball reaches the next tile", Texts());

        var lessons = new System.Collections.Generic.List<int>();
        int holdIn = -1, guidesAfter = -1;
        Play(25, 99, () =>
        {
            // This is recorded on reaching tile 3 of lesson 0. It must be 0, so the guides have
            // gone by then.
            if (tut.CurrentLessonID == 0 && TrackPlayController.i.FireAndIce.Tile.Index == 3) guidesAfter = guides.Count(g => g.anim.GetBool("show"));
            if (!lessons.Contains(tut.CurrentLessonID)) lessons.Add(tut.CurrentLessonID);
            // Records the first lesson whose pause shows "HOLD"; the test expects lesson 1.
            if (holdIn < 0 && tut.Pausing && Texts().Contains("HOLD")) holdIn = tut.CurrentLessonID;
        });
        Assert.Equal(new[] { 0, 1, 2 }, lessons);
        Assert.Equal(1, holdIn);
        Assert.Equal(0, guidesAfter);
        Assert.True(Shown(tut.CongratulationView.popup));
        Assert.False(Shown(tut.SkipButton));

        // The congratulation's play button must lead to album 0's song list.
        tut.CongratulationView.GetPlayButton();
        Wait(2);
        Assert.Equal("Select Song", ActiveScene);
        Assert.Equal(0, SelectSongController.AlbumID);
    }

    [Fact]
    public void TutorialFallRetriesFromCheckpointAndSkipInAPauseGoesToSongs()
    {
        Start(); Tap(); Wait(3);
        var tut = TutorialSceneController.i;
        tut.PlayLesson(2);
        // Taps stop at tile 3, so the ball falls and the lesson restarts from its checkpoint with
        // the track seeked to tile 3.
        Play(8, 3);
        Assert.Equal(3, TrackPlayController.i.Track.Seek);
        Assert.Equal(3, TrackPlayController.i.FireAndIce.Tile.Index);
        Assert.Equal(2, tut.CurrentLessonID);

        // With AlbumID set to 2 before leaving, "Amateur" on screen shows that the song list
        // opened on album 2.
        SelectSongController.AlbumID = 2;
        // Pausing first means the back button is tested from inside a pause.
        tut.Pause(); // as the hold guide pauses a lesson
        tut.BackButton();
        Wait(2);
        Assert.Equal("Select Song", ActiveScene);
        Assert.Contains("Amateur", Texts());
        Assert.Contains("PLAY", Texts());
    }

    [Fact]
    public void TutorialNextLessonStartsAtItsTopAfterACheckpointRetry()
    {
        Start(); Tap(); Wait(3);
        var tut = TutorialSceneController.i;
        // Making tile 3 a checkpoint means a fall past tile 5 returns there. The next lesson must
        // still start at seek 0, not carry the checkpoint over.
        tut.Lessons[0].LevelInitializer.Track.transform.Find("Tile 3").GetComponent<TileController>().CheckPoint = true;
        tut.PlayLesson(0);
        Play(8, 5); // falls past tile 5, back to the checkpoint
        Assert.Equal(3, TrackPlayController.i.Track.Seek);
        int seek = -1;
        Play(12, 99, () => { if (seek < 0 && tut.CurrentLessonID == 1) seek = TrackPlayController.i.Track.Seek; });
        Assert.Equal(0, seek);
    }

    [Fact]
    public void AlbumSelectionShowsLockStateAndOpensAnAlbum()
    {
        // With album 1 locked, only it hides its open state and shows the purchase lock and its
        // price.
        SongList.danceTree.Albums[1].status = DanceTree.Album.AlbumStatus.Locked;
        Open("Select Album");
        var buttons = UnityEngine.Object.FindObjectsOfType<AlbumButtonController>().OrderBy(b => b.AlbumID).ToArray();
        Assert.Equal(3, buttons.Length);
        Assert.Equal(new[] { true, false, true }, buttons.Select(b => Shown(b.OpenTransform)));
        Assert.True(Shown(buttons[1].LockPurchaseTransform));
        Assert.Equal("5.99$", buttons[1].UnlockPurchaseText.text);
        Assert.Contains("Amateur", Texts());

        buttons[2].ButtonClicked();
        Wait(2);
        Assert.Equal("Select Song", ActiveScene);
        Assert.Equal(2, SelectSongController.AlbumID);
        Assert.Equal(SongList.danceTree.Albums[2].Name, SelectSongController.i.AlbumName.text);
    }

    [Fact]
    public void AlbumUnlocksForItsCoinPriceOrByPurchase()
    {
        var album = SongList.danceTree.Albums[1];
        album.status = DanceTree.Album.AlbumStatus.Locked;
        SongList.danceTree.Albums[2].status = DanceTree.Album.AlbumStatus.Locked;
        // The player starts one coin short of album 1's price. UnlockCoin must then leave the
        // album locked and the coins untouched, and unlock it only once the extra coin is added,
        // spending the balance down to 0.
        CoinPref.addCoin(album.CoinPrice - 1);
        Open("Select Album");
        var button = UnityEngine.Object.FindObjectsOfType<AlbumButtonController>().Single(b => b.AlbumID == 1);

        UnityEngine.Object.FindObjectsOfType<AlbumButtonController>().Single(b => b.AlbumID == 2).UnlockPurchase();
        Assert.Equal(DanceTree.Album.AlbumStatus.Available, SongList.danceTree.Albums[2].status);

        button.UnlockCoin();
        Assert.Equal(DanceTree.Album.AlbumStatus.Locked, album.status);
        Assert.Equal(album.CoinPrice - 1, CoinPref.getCoin());

        CoinPref.addCoin(1);
        button.UnlockCoin();
        Wait(1);
        Assert.Equal(DanceTree.Album.AlbumStatus.Available, album.status);
        Assert.Equal(0, CoinPref.getCoin());
        Assert.True(Shown(button.OpenTransform));
    }

    [Fact]
    public void SongSelectionShowsRanksLocksDetailsModesPreviewAndSpectrum()
    {
        // A saved A rank and a score of 12345 for song 0 on easy must show in its row and,
        // formatted by ScoreToString, in the song view.
        Song(0).EasyRank = DanceTree.Song.SongRank.A;
        Song(0).EasyScorePreference.value = 12345;
        Open("Select Song");
        var rows = Rows();
        Assert.Equal(10, rows.Length);
        Assert.True(Shown(rows[0].RankedSong));
        Assert.Equal("A", rows[0].RankText.text);
        Assert.True(Shown(rows[1].BlankSong));
        Assert.True(Shown(rows[2].imgLockedMask));

        var v = View;
        Assert.Equal("TheFatRat", v.AuthorText.text);
        Assert.Equal("BPM : 105", v.BPMText.text);
        Assert.Equal(FuncScore.ScoreToString(12345), v.ScoreText.text);
        Assert.True(Shown(v.PlayButtonController));
        var music = SelectSongController.i.BackgroundMusic.GetComponentsInChildren<AudioSource>().Last();
        Assert.True(music.isPlaying);
        Assert.Equal("unity", music.clip.name);
        // More than one distinct bar height shows that the spectrum is drawing from the playing
        // preview.
        Assert.True(v.SpectrumView.Lines.Select(l => l.rectTransform.sizeDelta.y).Distinct().Count() > 1);

        // SetMode(false) picks Hard. Song 0 has no hard results, so its score shows as zero and
        // its row is blank, with rate "5".
        v.SetMode(false);
        Wait(1);
        Assert.Equal(ModePref.Mode.Hard, ModePref.mode);
        Assert.True(Shown(v.HardButton));
        Assert.False(Shown(v.EasyButton));
        Assert.Equal(FuncScore.ScoreToString(0), v.ScoreText.text);
        rows = Rows();
        Assert.Equal("5", rows[0].RateText.text);
        Assert.True(Shown(rows[0].BlankSong));

        SelectSongController.i.BackgroundMusic.StopMusic(0.5f);
        // The preview is asked for again while it fades out over 0.5 s; 1.5 s later it must still
        // be playing at a volume above zero.
        v.SetMode(true); // the same preview asked again while it fades out
        Wait(1.5f);
        music = SelectSongController.i.BackgroundMusic.GetComponentsInChildren<AudioSource>().Last();
        Assert.True(music.isPlaying && music.volume > 0);
    }

    [Fact]
    public void ModeChoiceIsKeptAfterRestart()
    {
        Open("Select Song");
        View.SetMode(false);
        // The choice is saved as 1 under the "mode" key. EngineHost.Reset stands for a restart,
        // and Hard must come back from that save.
        Assert.Equal(1, PlayerPrefs.GetInt("mode"));
        EngineHost.Reset();
        Open("Select Song");
        Assert.Equal(ModePref.Mode.Hard, ModePref.mode);
        Assert.True(Shown(View.HardButton));
        Assert.False(Shown(View.EasyButton));
    }

    [Fact]
    public void SongLockViewAndUnlockWithCoinsOrAds()
    {
        // 2499 coins is one short of song 6's price of 2500.
        CoinPref.addCoin(2499);
        Open("Select Song");
        var v = View;
        Select(2);
        // Song 2 is locked by level, so it shows the level text and no trial button; song 6,
        // locked by price, offers a trial.
        Assert.Equal("Unlock at lv 2", v.LockViewController.LVText.text);
        Assert.True(Shown(v.LockViewController.LvUnlock));
        Assert.False(Shown(v.LockViewController.TrialButton));

        Select(6);
        Assert.Equal("2500", v.LockViewController.CoinText.text);
        Assert.True(Shown(v.LockViewController.TrialButton));
        v.UnlockCoin();
        Wait(0.5f);
        Assert.NotNull(Find<NotEnoughCoinPopupController>());
        Assert.Equal(DanceTree.Song.SongStatus.Locked, Song(6).status);
        Assert.Equal(2499, CoinPref.getCoin());
        CoinPref.addCoin(1);
        v.UnlockCoin();
        Wait(1);
        Assert.Equal(DanceTree.Song.SongStatus.Available, Song(6).status);
        Assert.Equal(0, CoinPref.getCoin());
        Assert.True(Shown(v.PlayButtonController));
        Assert.False(Shown(v.LockViewController.CoinButton));

        Select(9);
        // An ad unlock is kept as VideoAdsPreference 1 and makes the song available at once.
        v.UnlockAds();
        Assert.Equal(1, Song(9).VideoAdsPreference.value);
        Assert.Equal(DanceTree.Song.SongStatus.Available, Song(9).status);
    }

    [Fact]
    public void TrialPlayStartsTheLockedSongForAKey()
    {
        // The song's bundle is already downloaded (as after an earlier play).
        File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/songs/song.electricvibes"), Path.Combine(Data, "song.electricvibes"));
        // A trial costs one key and leaves the song locked.
        Open("Select Song");
        int keys = PlayLifePref.GetFullKey();
        Select(6);
        View.Try();
        Wait(2.5f);
        Assert.Equal("Gameplay", ActiveScene);
        Assert.True(GameplayController.playingInfo.Trial);
        Assert.Equal(6, GameplayController.playingInfo.SongID);
        Assert.Equal(keys - 1, PlayLifePref.GetFullKey());
        Assert.Equal(DanceTree.Song.SongStatus.Locked, Song(6).status);
    }

    [Theory]
    [InlineData(299, false)]
    [InlineData(300, true)]
    public void LevelSongsUnlockWhenThePlayerReachesTheirLevel(long exp, bool unlocked)
    {
        // 300 EXP is the edge of level 2. It unlocks song 2 but not song 4, and the level-up popup
        // must be closed before the list shows the change.
        UserLevelList.EXP.value = exp;
        Open("Select Song");
        if (unlocked) Find<LevelUpPopupController>().Close();   // reaching level 2 pays its reward first
        Wait(1.5f);
        Assert.Equal(unlocked, Song(2).status == DanceTree.Song.SongStatus.Available);
        Assert.Equal(!unlocked, Shown(Rows()[2].imgLockedMask));
        Assert.Equal(DanceTree.Song.SongStatus.Locked, Song(4).status);
    }

    [Theory]
    [InlineData(450, "2", 0.4f)]
    [InlineData(100000000, "25", 1f)]
    public void UserLevelViewShowsLevelAndExpProgress(long exp, string level, float fill)
    {
        // Level 2 runs from 300 to 674 EXP, a span of 375, so 450 EXP is 150 / 375 = 0.4 of the
        // way. A huge EXP value gives level 25 with the top circle full, and the bottom circle
        // shows the remainder.
        UserLevelList.EXP.value = exp;
        Open("Select Album");
        var view = Find<UserLevelViewController>();
        Assert.Equal(level, view.LevelName.text);
        Assert.Equal(fill, view.CircleTop.fillAmount, 3);
        Assert.Equal(1 - fill, view.CircleBottom.fillAmount, 3);
    }
}
