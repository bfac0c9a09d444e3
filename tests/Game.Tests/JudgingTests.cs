using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Timing and judging of taps in the Gameplay scene, played through the scene's tap area.
public class JudgingTests : GameTest
{
    // Album 0's built-in songs: 0 unity (105 BPM), 1 worthatry (80 BPM, a hold tile 4), 3 memories (126 BPM,
    // turning the other way, tile 2 with its own contact angles 45 / 15 / 30); easy charts.
    static GameplayController Play(int song)
    {
        Start();
        ModePref.mode = ModePref.Mode.Easy;
        SelectSongController.AlbumID = 0;
        GameplayController.playingInfo.SongID = song;
        GameplayController.playingInfo.Song.LoadTrack(p => { }, (ok, message) => { });
        Wait(0.1f);
        SceneManager.LoadScene("Gameplay");
        Wait(0.1f);
        return GameplayController.i;
    }

    static FireAndIceController Balls { get { return GameplayController.i.PlayController.FireAndIce; } }

    // Degrees the orbiting ball still has to go to the next tile's contact point (negative: past it).
    static float Early { get { return -Mathf.Sign(Balls.TorqueSpeed) * Balls.RotateAngle; } }

    // The track time the balls show (Tile.EndTime + RotateAngle / TorqueSpeed): it must keep pace with the clock.
    static float TrackTime { get { return Balls.Tile.EndTime + Balls.RotateAngle / Balls.TorqueSpeed; } }

    static float Frame { get { return Mathf.Abs(Balls.TorqueSpeed) / 60; } }

    // Steps frames so that input given now is judged at `early` degrees (-half to +1.5 frames of turn,
    // whichever of the tap area and the balls updates first), then presses or releases.
    static void At(float early, bool down)
    {
        while (Early - Frame > early + Frame / 2)
            EngineHost.Step();
        EngineHost.SetMouseButton(0, down);
        EngineHost.Step();
    }

    static void TapAt(float early) { At(early, true); EngineHost.SetMouseButton(0, false); EngineHost.Step(); }

    static void AssertState(int tile, int perfect, int great, int normal)
    {
        var score = GameplayController.i.ScoreCount;
        Assert.Equal(new[] { tile, perfect, great, normal }, new[] { Balls.Tile.Index, score.Perfect, score.Great, score.Bad });
    }

    [Fact]
    public void TapsAndReleasesAreJudgedByContactAngleToTheCompleteScreen()
    {
        var g = Play(1);
        TapAt(40);              // 40 degrees early: beyond the contact angle, nothing moves
        AssertState(0, 0, 0, 0);
        float start = Time.time - TrackTime;
        TapAt(0);
        AssertState(1, 1, 0, 0);
        TapAt(13);              // early, within the great angle
        AssertState(2, 1, 1, 0);
        At(-27, true);          // late, within the contact angle; held: tile 4 is a hold (TouchDown false)
        AssertState(3, 1, 1, 1);

        At(60, false);          // releasing far early moves nothing
        At(0, true);            // a press cannot land on a hold tile
        AssertState(3, 1, 1, 1);
        At(-17, false);         // the release is judged: late great
        AssertState(4, 1, 2, 1);

        for (int tile = 5; tile <= 8; tile++)
            TapAt(0);
        AssertState(8, 5, 2, 1);
        Assert.Equal(start, Time.time - TrackTime, 3);  // early and late hits kept the beat where it was
        Assert.True(g._DoneGame);
        Assert.False(Balls.FailAnimation.enabled);
        Wait(2.5f);
        var complete = g.GameCompleteUI;
        Assert.Equal(new[] { "5", "2", "1", "B" }, new[] { complete.PerfectText.text, complete.GreatText.text, complete.BadText.text, complete.RankText.text });
    }

    [Fact]
    public void NextTilesOwnContactAnglesJudgeOnACounterRotatingTrack()
    {
        Play(3);
        Assert.True(Balls.TorqueSpeed > 0);
        TapAt(0);
        AssertState(1, 1, 0, 0);
        TapAt(55);              // beyond tile 2's own 45
        AssertState(1, 1, 0, 0);
        TapAt(34.5f);           // beyond the track's 30 and the pivot's, within tile 2's 45: normal
        AssertState(2, 1, 0, 1);
        TapAt(0);
        AssertState(3, 2, 0, 1);
    }

    [Fact]
    public void FourEarlyMissesInARowEndTheRunAHitResetsTheCount()
    {
        var g = Play(0);
        TapAt(0);
        foreach (float early in new[] { 80f, 65f, 50f })
            TapAt(early);       // tile 2 lies a quarter turn on
        TapAt(0);               // a hit resets the count
        foreach (float early in new[] { 200f, 150f, 100f })
            TapAt(early);
        AssertState(2, 2, 0, 0);
        Assert.False(g._DoneGame);
        TapAt(60);
        Assert.True(g._DoneGame);
        Assert.True(g.OverLoadView.gameObject.activeSelf);
        Assert.Equal(2, Balls.Tile.Index);
    }

    [Fact]
    public void LateTapsDoNotCountAndTheRunFailsHalfATurnPastTheBeat()
    {
        var g = Play(0);
        TapAt(0);
        foreach (float early in new[] { -40f, -70f, -100f, -130f, -160f })
            TapAt(early);       // past tile 2's contact angle: no hit, no miss count
        AssertState(1, 1, 0, 0);
        while (Early - Frame >= -180)
            EngineHost.Step();  // the next frame takes the ball past half a turn
        Assert.False(g._DoneGame);
        EngineHost.Step();
        EngineHost.Step();
        Assert.True(g._DoneGame);
        Assert.True(Balls.FailAnimation.enabled);
        Assert.False(g.OverLoadView.gameObject.activeSelf);
        Wait(1.5f);
        Assert.True(g.GameOverUI.gameObject.activeSelf);
        Assert.Contains("GAME OVER", Texts());
    }
}
