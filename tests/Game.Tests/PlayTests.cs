using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Rank = DanceTree.Song.SongRank;

// Songs of album 0 played from the song list, and the rules they rest on.
public class PlayTests : GameTest
{
    static readonly List<string> Loading = new List<string>();
    static DanceTree.Song Song(int id) { return SongList.danceTree.Albums[0].Songs[id]; }
    static int Keys { get { return PlayLifePref.GetFullKey(); } }

    // Fresh save: start, skip the tutorial to album 0's songs, pick one, press play (or try it), on to Gameplay.
    static GameplayController Play(int song = 0, bool auto = false, bool hard = false, bool trial = false)
    {
        Start(); Tap(); Wait(3);
        Find<TutorialSceneController>().BackButton(); Wait(2);
        if (song > 0) { UnityEngine.Object.FindObjectsOfType<SelectSongButtonController>().First(b => b.SongID == song).ButtonClicked(); Wait(1); }
        var view = Find<SongViewController>();
        if (hard) view.SetMode(false);
        if (trial) view.Try(); else view.PlayButton(false);
        return ToGameplay(auto);
    }

    // Runs frames until a new Gameplay scene is up, noting the loading percentages shown on the way.
    static GameplayController ToGameplay(bool auto = false)
    {
        var old = GameplayController.i;
        Loading.Clear();
        for (int n = 0; n < 600 && (ActiveScene != "Gameplay" || GameplayController.i == old); n++)
        {
            EngineHost.Step();
            Loading.AddRange(Texts().Where(t => t.EndsWith("%")));
        }
        Find<TrackPlayController>().AutomaticPlay = auto; // the inspector's flag (host: set TrackPlayController.AutomaticPlay true)
        return GameplayController.i;
    }

    static void Until(Func<bool> done)
    {
        for (int n = 0; n < 1800 && !done(); n++) EngineHost.Step();
        Assert.True(done(), "not reached in 30 s");
    }

    // Runs frames until, on the next one, the orbiting ball is `angle` degrees past the next tile (negative: early).
    static void At(float angle)
    {
        var f = GameplayController.i.PlayController.FireAndIce;
        Until(() => f.Tile != null && Mathf.Sign(f.TorqueSpeed) * f.RotateAngle + Mathf.Abs(f.TorqueSpeed) / 40 >= angle);
    }

    // A tap at each angle: 0 is Perfect, 15 Great, 25 Normal (contact angles 10 / 20 / 30).
    static void Hit(params float[] angles) { foreach (var a in angles) { At(a); Tap(); } }

    // Plays on to the end; each strip note of a tile after the seek crosses the cue (x = 0) within 2 frames of its hit.
    static void UntilDoneWithTheStripOnTheBeat(GameplayController g)
    {
        var notes = g.SubDance.notes;
        int frame = 0;
        int[] hit = new int[notes.Count], cross = new int[notes.Count];
        for (int k = 0; k < notes.Count; k++)
        {
            int n = k;
            notes[k].Info.OnFootPrinted += () => { if (g.PlayController.FireAndIce.Tile.Index > g.PlayController.Track.Seek) hit[n] = frame; };
        }
        for (; frame < 1800 && !g._DoneGame; frame++)
        {
            var before = notes.Select(n => n.Position).ToArray();
            EngineHost.Step();
            for (int k = 0; k < notes.Count; k++) if (before[k] > 0 && notes[k].Position <= 0) cross[k] = frame;
        }
        Assert.True(g._DoneGame);
        Assert.All(Enumerable.Range(0, notes.Count).Where(k => hit[k] > 0), k => Assert.InRange(cross[k] - hit[k], -2, 2));
    }

    static int Score(GameplayController g) { return Mathf.RoundToInt((float)g.ScoreCount.Score); }

    [Fact]
    public void PlayingByHandSpendsAKeyCountsInJudgesTapsAndHoldsAndCompletes()
    {
        Resources.Load<TrackController>("worthatry.e").transform.Find("Tile 8").GetComponent<TileController>().isCameraZoom = true; // no next tile to zoom for
        var g = Play(1); // Worth A Try, easy: tile 4 is reached by releasing a hold begun on tile 3
        Assert.Equal(new[] { "0%", "99%", "100%" }, Loading.Distinct());
        Assert.Equal(19, Keys);
        At(-500);
        Assert.Contains("3", Texts());
        Assert.DoesNotContain("GO", Texts());
        At(-100);
        Assert.Contains("GO", Texts());

        Hit(0, 15);
        var notes = g.SubDance.notes;
        Assert.Equal(Color.white, notes[1].Beat.ColorImages[0].color);
        Assert.NotEqual(Color.white, notes[2].Beat.ColorImages[0].color);
        float full = g.TimeCountView.Bottom.rect.width, bar = g.TimeCountView.Top.rect.width;
        Assert.InRange(bar, 0.01f * full, 2f / 9 * full);

        At(0); EngineHost.SetMouseButton(0, true); EngineHost.Step(); // press on tile 3's beat and hold
        At(0); EngineHost.SetMouseButton(0, false); EngineHost.Step(); // release on tile 4's
        Assert.Equal(4, g.PlayController.FireAndIce.Tile.Index);
        Assert.DoesNotContain("Exception", Output(() => Hit(25, 0, 0, 0)));
        var s = g.ScoreCount;
        Assert.Equal(new[] { 6, 1, 1, 3 }, new[] { s.Perfect, s.Great, s.Bad, s.BestCombo });
        Assert.Equal("3", g.PerfectCount.text.text); // the perfect streak on screen
        Assert.Equal("710714", string.Concat(s.text.Select(t => t.text)));

        Until(() => Texts().Contains("COMPLETE"));
        Assert.Equal(full, g.TimeCountView.Top.rect.width);
    }

    [Fact]
    public void AutomaticPlayHitsEveryBeatPerfectToTheEnd()
    {
        var g = Play(auto: true, hard: true); // Unity, hard: a 3-beat sub-beat run and a free rotation
        UntilDoneWithTheStripOnTheBeat(g);
        Assert.Equal("Hard 5", g.SongRate.text);
        Assert.Equal(new[] { 11, 0, 0, 11 }, new[] { g.ScoreCount.Perfect, g.ScoreCount.Great, g.ScoreCount.Bad, g.ScoreCount.BestCombo });
        Assert.Equal(1000000, Score(g));
        Assert.Equal(g.PlayController.Track.Tiles.Length - 1, g.PlayController.FireAndIce.Tile.Index);
    }

    [Fact]
    public void StripKeepsTimeThroughSpeedChanges()
    {
        UntilDoneWithTheStripOnTheBeat(Play(auto: true)); // Unity, easy: tiles 5 and 7 change the speed
    }

    [Fact]
    public void StripPlacesASinglePreSubbeatOnItsFootprint()
    {
        Resources.Load<TrackController>("unity.h").transform.Find("Tile 5").GetComponent<TileController>().PreSubbeat = 1;
        var g = Play(hard: true);
        var notes = g.SubDance.notes; // one a tile from tile 1
        var tiles = g.PlayController.Track.Tiles;
        Assert.Equal(tiles[6].FootprintTime - tiles[5].FootprintTime, notes[5].Info.Time - notes[4].Info.Time, 4);
    }

    [Fact]
    public void SubbeatCountShownAfterAHideStaysShown()
    {
        var g = Play(auto: true);
        Until(() => g.PlayController.FireAndIce.Tile.Index == 2);
        g.SubbeatCount.SetValue(2);
        g.SubbeatCount.Hide(0.5f);
        Wait(0.2f);
        g.SubbeatCount.SetValue(1);
        Wait(0.5f);
        Assert.True(g.SubbeatCount.Number.gameObject.activeSelf);
    }

    [Fact]
    public void SaveMeContinuesFromTheLastCheckpointForAKey()
    {
        var g = Play(); // Unity, easy: tile 4 is a checkpoint
        Hit(0, 0, 0, 0, 0); // then no tap: the ball overshoots tile 6
        Until(() => Texts().Contains("Continue for a key?"));
        Find<SaveMeController>().SaveMe();
        g = ToGameplay();
        Assert.Equal(18, Keys);
        Assert.Equal(4, g.PlayController.FireAndIce.Tile.Index);
        Assert.Equal(4, g.ScoreCount.Perfect);
        Assert.Equal(375000, Score(g)); // the scores of tiles 1-4 carried over
        Hit(0);
        Assert.Equal(5, g.PlayController.FireAndIce.Tile.Index);
        Assert.Equal(5, g.ScoreCount.Perfect);
        Assert.Equal(5, g.ScoreCount.BestCombo); // the streak before the checkpoint goes on
    }

    [Fact]
    public void SaveMeCarriesOverEveryPreSubbeatScoreBeforeTheCheckpoint()
    {
        var g = Play(1, auto: true, hard: true); // Worth A Try, hard: tile 5 has two pre-subbeats, tile 6 is a checkpoint
        Until(() => g.PlayController.FireAndIce.Tile.Index == 7);
        Find<FireAndIceAutomaticPlay>().StopAllCoroutines(); // no more taps: the ball overshoots tile 8
        Until(() => Texts().Contains("Continue for a key?"));
        Find<SaveMeController>().SaveMe();
        g = ToGameplay(auto: true);
        UntilDoneWithTheStripOnTheBeat(g);
        Assert.Equal(g.PlayController.Track.ScoreParameterCount, g.ScoreCount.Perfect);
    }

    [Fact]
    public void GameOverShowsScoreSavesBestsAndReplaysForAKey()
    {
        var g = Play();
        Hit(0, 0); // then the ball overshoots tile 3; no checkpoint behind it, so no save me
        Until(() => Texts().Contains("GAME OVER"));
        g.GameOverUI.ScoreCount(); // the count-up (animation event)
        Wait(1);
        Assert.Equal("173611", g.GameOverUI.ScoreText.text);
        Assert.Equal("+56 EXP", g.GameOverUI.EXPText.text);
        Assert.Equal(173611, Song(0).EasyScorePreference.value);
        Assert.Equal(2, Song(0).EasyPerfectPreference.value);
        Assert.Equal(56, UserLevelList.EXP.value);

        g.GameOverUI.Replay();
        var again = ToGameplay();
        Assert.NotSame(g, again);
        Assert.Equal(18, Keys);
        Hit(0);
        Assert.Equal(1, again.ScoreCount.Perfect);
    }

    [Fact]
    public void GameCompleteShowsScoreRankRewardsSavesBestsAndGoesOn()
    {
        var g = Play();
        Hit(0, 15, 25, 0, 0, 0, 0, 0, 0);
        Until(() => Texts().Contains("COMPLETE"));
        var c = g.GameCompleteUI;
        c.ScoreCount(); // the count-up (animation event)
        Wait(1.5f);
        Assert.Equal(new[] { "787500", "B", "7", "6", "1", "1", "+ 211", "+269 EXP" },
            new[] { c.ScoreText, c.RankText, c.PerfectText, c.ComboText, c.GreatText, c.BadText, c.RewardDiamondText, c.EXPText }.Select(t => t.text));
        Assert.Equal(787500, Song(0).EasyScorePreference.value);
        Assert.Equal(Rank.B, Song(0).EasyRank);
        Assert.Equal(211, CoinPref.getCoin()); // 111 for the hits, 100 for a first clear
        Assert.Equal(269, UserLevelList.EXP.value);

        c.NextLevel();
        Until(() => ActiveScene == "Select Song");
        Wait(1);
        Assert.Contains("787500", Texts());
        Assert.Equal(19, Keys);
    }

    [Fact]
    public void LevelUpPopupPaysRewardsUnlocksSongsAndDoublesOnce()
    {
        var g = Play(auto: true); // a first perfect clear: 250 + 50 EXP reaches level 2
        Until(() => Find<LevelUpPopupController>() != null);
        Wait(0.5f);
        var popup = Find<LevelUpPopupController>();
        var r = popup.RewardView;
        Assert.Equal(new[] { "2", "+ 300", "+ 5" }, new[] { r.LevelName.text, r.DiamondText.text, r.KeyText.text });
        Assert.Contains("Tokyo Takedown", Texts());
        Assert.Contains("Memories", Texts());
        Assert.Equal(DanceTree.Song.SongStatus.Available, Song(2).status);
        Assert.Equal(250 + 300, CoinPref.getCoin());
        Assert.Equal(19 + 5, Keys);
        Assert.DoesNotContain("COMPLETE", Texts());

        popup.DoubleReward();
        Wait(0.1f);
        popup.DoubleReward();
        Wait(0.1f);
        Assert.Equal(new[] { "+ 600", "+ 10" }, new[] { r.DiamondText.text, r.KeyText.text });
        Assert.False(popup.transform.Find("MoreRewardButton").gameObject.activeSelf);
        Assert.Equal(250 + 600, CoinPref.getCoin());
        Assert.Equal(19 + 10, Keys);

        popup.Close();
        Until(() => Texts().Contains("COMPLETE"));
    }

    [Fact]
    public void TrialPlayEndsInTheBuyOffer()
    {
        var g = Play(2, trial: true); // Tokyo Takedown, locked until level 2: tried after an ad
        Assert.Equal(DanceTree.Song.SongStatus.Locked, Song(2).status);
        // The offer comes on every third play in a row (TrialBuyController.Show); the game over screen before.
        for (int play = 1; play < 3; play++)
        {
            Until(() => g.GameOverUI.gameObject.activeSelf);
            g.GameOverUI.Replay();
            g = ToGameplay();
        }
        Until(() => Texts().Contains("Unlock this song?"));
        Assert.True(GameplayController.playingInfo.Trial);
        Assert.Equal(0, Song(2).EasyScorePreference.value);
        Find<TrialBuyController>().UnlockCoin(); // price 0
        Assert.Equal(DanceTree.Song.SongStatus.Available, Song(2).status);
        Assert.False(GameplayController.playingInfo.Trial);
        Assert.True(g.GameOverUI.gameObject.activeSelf);
        Assert.Equal(17, Keys);
    }

    // The app sent to the background during a play.
    [Fact]
    public void AppInTheBackgroundPausesThePlayResumeButtonHidesItAndGoesOnAFinishedPlayIsNotPaused()
    {
        var g = Play(auto: true);
        var f = g.PlayController.FireAndIce;
        Until(() => f.Tile.Index == 2);
        EngineHost.ApplicationPause(true);
        float angle = f.RotateAngle;
        Wait(2);
        Assert.True(g.Pausing);
        Assert.Equal(2, f.Tile.Index);
        Assert.Equal(angle, f.RotateAngle);

        g.PauseUI.ResumeButton();
        Assert.False(g.PauseUI.gameObject.activeSelf);
        Until(() => g._DoneGame);
        Assert.Equal(1000000, Score(g));
        EngineHost.ApplicationPause(true);
        Assert.False(g.Pausing);
    }

    // The strip's arrow colours follow the speed: blue for speeding up, red for slowing down.
    [Fact]
    public void ArrowFootprintColoursMatchTheirSpeedChange()
    {
        Func<TileController.TileType, Color> c = TileSprite.GetFootPrintColor;
        Assert.True(c(TileController.TileType.Up).b > c(TileController.TileType.Up).r);
        Assert.True(c(TileController.TileType.ArrowUp).b > c(TileController.TileType.ArrowUp).r);
        Assert.True(c(TileController.TileType.ArrowDown).r > c(TileController.TileType.ArrowDown).b);
    }

    // A turn of a full circle or more folds into [-180, 180], with the times of the plain turn.
    [Fact]
    public void TileTurnsBeyondAFullCircleFold()
    {
        var track = Resources.Load<TrackController>("unity.e");
        track.CalculateParameter();
        var plain = track.Tiles.Select(t => t.TileDuration).ToArray();
        track.Tiles[1].TileDirection = 360;
        track.Tiles[2].TileDirection = 90 + 360;
        track.Tiles[3].TileDirection = -90 - 720;
        track.CalculateParameter();
        Assert.Equal(new[] { 0f, 90, -90 }, track.Tiles.Skip(1).Take(3).Select(t => t.TileDirection));
        Assert.Equal(plain, track.Tiles.Select(t => t.TileDuration));
    }

    [Fact]
    public void ScoreAndRankFormulas()
    {
        var ranks = new[] { 1000000, 999999, 900000, 899999, 700000, 699999, 300000, 299999, 0 }.Select(GameCompleteController.GetRankFromScore);
        Assert.Equal(new[] { Rank.S, Rank.A, Rank.A, Rank.B, Rank.B, Rank.C, Rank.C, Rank.D, Rank.D }, ranks);
        Assert.Equal(7500 + 500000 / 9900.0 * 3, FuncScore.GetValue(new FuncScore.Value { Si = FuncScore.PerfectSi, Ci = 3 }, 100), 6);
        Assert.Equal(new[] { "000000", "000042", "099999", "100000" }, new[] { 0, 42, 99999, 100000 }.Select(FuncScore.ScoreToString));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BestsAreSavedOnlyWhenBetter(bool complete)
    {
        var song = Song(0);
        song.EasyScorePreference.value = 900000;
        song.EasyPerfectPreference.value = 9;
        song.EasyRank = Rank.A;
        var g = Play();
        if (complete) Hit(0, 15, 25, 0, 0, 0, 0, 0, 0); else Hit(0, 0);
        Until(() => Texts().Contains(complete ? "COMPLETE" : "GAME OVER"));
        Assert.Equal(new[] { 900000, 9 }, new[] { song.EasyScorePreference.value, song.EasyPerfectPreference.value });
        Assert.Equal(Rank.A, song.EasyRank);
    }

    [Fact]
    public void ExpLevelsAndLevelRewardPaidOnceUnlockingTheSongsOfEveryLevelReached()
    {
        Start();
        var parent = Find<Canvas>().GetComponent<RectTransform>();
        Assert.Equal(new[] { 250, 55, 150 }, new[] { FuncUserLevel.GetEXP(1, 1, 1), FuncUserLevel.GetEXP(0.2f, 0.4f, 0.2f), FuncUserLevel.GetRewardDiamond(1, 1) });
        Assert.Equal(new[] { 1, 2, 24 }, new long[] { 674, 675, 100000 }.Select(e => UserLevelList.GetLevel(e).Index));
        UserLevelList.EXP.value = 700; // level 3 at once
        Assert.NotNull(LevelUpPopupController.ShowPopup(parent));
        Assert.Null(LevelUpPopupController.ShowPopup(parent));
        Assert.Equal(500, CoinPref.getCoin()); // level 3's own reward only
        Assert.Equal(20 + 5, Keys);
        Assert.All(new[] { 2, 3, 4, 5 }.Select(Song), s => Assert.Equal(DanceTree.Song.SongStatus.Available, s.status));
    }
}
