/*
 * Checks that tapping start opens the tutorial first, then the album selection after
 * UnityEngine.EngineHost.Reset() and a second start.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TapStartGoesToTutorialFirstThenToAlbums()
    {
        Start();
        Tap();
        Wait(3);
        Assert.Equal("Tutorial", ActiveScene);

        UnityEngine.EngineHost.Reset();
        Start();
        Tap();
        Wait(3);
        Assert.Equal("Select Album", ActiveScene);
    }
}
