/*
 * Drives the game's shop, keys, coins, settings, calibration, song download and bundled tools
 * through the GameTest helpers: start the game, load a scene, step simulated time, then read the
 * visible texts, found components and saved preferences. Download tests point Scenes.SongServer at
 * a local SongServer, or at a closed, silent or missing address. Downloads run on real threads, so
 * WaitUntil sleeps between frames. The theory tests tabulate the key refill and key purchase rules
 * as stored state in, shown state out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Shop, keys, settings, calibrate, calibrate tool, song download and the tools, and their rules.
public class ToolTests : GameTest
{
    // A static file server on a free loopback port (the host's --songs setting); a missing file answers 404.
    sealed class SongServer : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Url already holds a port when it
        /// is added as a prefix.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// HttpListener prefixes must end with a slash, hence the trailing "/".
        /// </summary>
        public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

        public SongServer(string root)
        {
            listener.Prefixes.Add(Url);
            listener.Start();
            // Requests are served one at a time. IsBackground keeps the thread from holding the
            // test process open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives. Once Dispose closes the
                        // listener it throws, and the empty catch ends the thread quietly.
                        var c = listener.GetContext();
                        // The leading slash is trimmed because Path.Combine drops root when the
                        // second part is rooted; "/a/b.bin" maps to root/a/b.bin.
                        string file = Path.Combine(root, c.Request.Url.AbsolutePath.TrimStart('/'));
                        // The status stays at the default 200 and the whole file goes out as the
                        // body.
                        if (File.Exists(file)) { var b = File.ReadAllBytes(file); c.Response.OutputStream.Write(b, 0, b.Length); }
                        else c.Response.StatusCode = 404;
                        // Closing the response sends it, so the client is not left waiting.
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    static int FreePort()
    {
        // Port 0 makes the OS choose a free loopback port. It is read, then released so the caller
        // can bind it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string SongsFolder()
    {
        // Climbs from the test binaries' folder to the first ancestor holding Game.csproj. If none
        // holds it, dir becomes null and the loop throws.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, "stubs", "songs");
    }

    // Steps frames until done (downloads run on real threads), at most `seconds` of wall time.
    static void WaitUntil(Func<bool> done, double seconds = 10)
    {
        // Returns on success or on timeout without failing, so callers assert afterwards. The 1 ms
        // sleep lets download threads progress between frames.
        var sw = Stopwatch.StartNew();
        while (!done() && sw.Elapsed.TotalSeconds < seconds) { EngineHost.Step(); Thread.Sleep(1); }
    }

    static T Item<T>(int id) where T : MonoBehaviour
    {
        // Reads the public ItemID field by reflection because the item types share no base member.
        // First throws if no live item has that id.
        return UnityEngine.Object.FindObjectsOfType<T>().First(x => (int)typeof(T).GetField("ItemID").GetValue(x) == id);
    }

    /// <summary>
    /// The scene is loaded only after the game has started, then time is stepped so its Start
    /// methods run.
    /// </summary>
    static void Load(string scene, float wait) { Start(); SceneManager.LoadScene(scene); Wait(wait); }

    // Electric Vibes: a downloadable song (not built in), unlocked with coins, then Play.
    void PlayDownloadSong(string server)
    {
        // The server must be set before the song screen loads and starts any download.
        Scenes.SongServer = server;
        // 2500 coins covers the coin unlock, so PlayButton is not blocked by a locked song.
        CoinPref.addCoin(2500);
        Load("Select Song", 0.1f);
        UnityEngine.Object.FindObjectsOfType<SelectSongButtonController>().First(b => b.SongID == 6).ButtonClicked();
        Find<SongViewController>().UnlockCoin();
        Find<SongViewController>().PlayButton(false);
    }

    // Shop.
    [Fact]
    public void ShopGivesFreeKeysAndCoinsAndIsReachedFromThePopups()
    {
        // Subtracts the current count, leaving zero keys whatever was stored.
        PlayLifePref.AddFullKey(-PlayLifePref.GetFullKey());
        Load("Select Song", 0.1f);
        // With no keys, play opens the out-of-keys popup instead of starting a song.
        Find<SongViewController>().PlayButton(false);
        Wait(0.1f);
        Assert.Contains("Out of keys. Get more in the shop?", Texts());
        Find<NotEnoughKeyPopupController>().GoToShop();
        Wait(0.1f);
        Find<ShopAnimationController>().ShowTabContent();   // the shop's animation event
        Wait(0.1f);
        Assert.Contains("Key x5", Texts());
        Item<ShopKeyItemController>(0).ButtonClicked();     // free keys by ad
        Wait(0.1f);
        // From zero keys, the free ad pack gives exactly 5.
        Assert.Equal(5, PlayLifePref.GetFullKey());
        Item<ShopKeyItemController>(1).ButtonClicked();     // 600 coins, none owned
        Wait(0.1f);
        Find<NotEnoughCoinPopupController>().GoToShop();
        Wait(0.5f);                                         // coin packs ignore taps in the game's first second
        Assert.Contains("+200", Texts());
        Item<ShopCoinItemController>(0).ButtonClicked();    // free coins by ad
        Wait(0.1f);
        Item<ShopCoinItemController>(1).ButtonClicked();    // paid pack: billing answers unpaid
        Wait(0.7f);
        // Only the free pack's 200 coins arrive, so the unpaid purchase adds nothing.
        Assert.Equal(200, CoinPref.getCoin());
        // Every live coin and key view must show the new totals, not only the ones inside the
        // shop.
        Assert.All(UnityEngine.Object.FindObjectsOfType<CoinViewController>(), v => Assert.Equal("200", v.text.text));
        Assert.All(UnityEngine.Object.FindObjectsOfType<PlayLifeViewController>(), v => Assert.Equal("5", v.text.text));
    }

    // A tab chosen while the tab buttons are still coming in leaves every button shown.
    [Fact]
    public void ShopTabChosenWhileTheButtonsComeInShowsThemAll()
    {
        Load("Select Album", 0.1f);
        Find<CoinViewController>().ButtonClicked();
        Wait(0.1f);
        var tabs = Find<ShopTabsController>();
        // The tab is clicked right after the tab content starts showing, while the buttons are
        // still animating in.
        Find<ShopAnimationController>().ShowTabContent();
        tabs.Contents[1].Button.ButtonClicked();
        Wait(0.5f);
        // Every tab button's spine animation must still be enabled, not only the chosen one.
        Assert.All(tabs.Contents, c => Assert.True(c.Button.SpineAnimation.enabled));
    }

    // Keys and coins.
    [Fact]
    public void KeysShowCountAndCountdownAndCoinsShowBalance()
    {
        Start();
        CoinPref.addCoin(150);
        // The default 20 keys less 3 gives 17, below the cap, so a refill countdown starts.
        PlayLifePref.AddFullKey(-3);
        SceneManager.LoadScene("Select Album");
        Wait(0.1f);
        var keys = Find<PlayLifeViewController>();
        Assert.Equal("17", keys.text.text);
        string countdown = keys.countdown.timeCount.text;
        // The countdown starts at the 300 s refill period and has already ticked below 05:00.
        Assert.Matches("^04:5[0-9]$", countdown);
        Wait(1);
        // The text must change within a second, proving the countdown ticks.
        Assert.NotEqual(countdown, keys.countdown.timeCount.text);
        Assert.Equal("150", Find<CoinViewController>().text.text);
        PlayLifePref.AddFullKey(3);
        // Refreshes all key views at once, because the pref change alone is not shown.
        PlayLifeViewController.UpdateUIAll();
        Wait(0.7f);
        Assert.Equal("20", keys.text.text);
        // Back at 20 keys, the countdown text is hidden.
        Assert.False(keys.countdown.timeCount.gameObject.activeSelf);
    }

    // Settings.
    [Fact]
    public void SettingsChangeAndSaveOptionsClearDataAndLeave()
    {
        CalibratePref.Calibrate = 0.12345f;
        CoinPref.addCoin(50);
        Load("Select Album", 0.1f);
        Find<SelectAlbumController>().Setting();
        Wait(1);
        Assert.Equal("Setting", ActiveScene);
        // The offset shows a sign and three decimals: 0.12345 becomes "+0.123".
        Assert.Contains("+0.123", Texts());
        var language = Find<LanguageButtonController>();
        language.AddLanguage(1);
        Assert.Contains("Ngôn ngữ: Tiếng Việt", Texts());
        // Two steps from the start return to English.
        language.AddLanguage(1);
        Assert.Contains("Language: English", Texts());
        Find<ClapSoundButtonController>().setButtonOn(false);
        Assert.Contains("Clap sound: off", Texts());
        Assert.False(ClapSoundPref.isClapOn());
        Find<CacheButtonController>().UpCache();
        Assert.Contains("512 MB", Texts());
        var setting = Find<SettingController>();
        setting.RestorePurchase();
        // Clearing all data resets coins to 0, turns the clap back on and empties the Data folder.
        setting.ClearAllData();
        Assert.Equal(0, CoinPref.getCoin());
        Assert.True(ClapSoundPref.isClapOn());
        Assert.Empty(Directory.GetFiles(Data));
        setting.BackButton();
        // Leaving the settings screen takes over a second of transition before the album scene is
        // active.
        Wait(1.5f);
        Assert.Equal("Select Album", ActiveScene);
        Find<SelectAlbumController>().Setting();
        Wait(1);
        Find<SettingController>().Tutorial();
        Wait(1);
        Assert.Equal("Tutorial", ActiveScene);
    }

    // Calibrate.
    [Fact]
    public void CalibrateLoopsTheDemoClapsAndEditsTheOffset()
    {
        Load("Select Album", 0.1f);
        Find<SelectAlbumController>().Setting();
        Wait(1);
        Find<SettingController>().Calibrate();
        Wait(1);
        Assert.Equal("Calibrate", ActiveScene);
        // Holds the first demo instance so its replacement can be detected.
        var demo = Find<TrackPlayController>();
        Wait(12);
        // A destroyed Unity object compares equal to null only through Unity's overloaded ==, so
        // Assert.Null would not detect it. After 12 s the demo has been replaced by a new
        // instance.
        Assert.True(demo == null);
        Assert.NotNull(Find<TrackPlayController>());
        var offset = Find<NatruallyCalibrateHandEdit>();
        offset.AddDown();
        // Holding the add button for 0.475 s raises the offset to 0.035, going by the assert
        // below.
        Wait(0.475f);
        offset.AddUp();
        Wait(0.1f);
        float held = CalibratePref.Calibrate;
        Assert.Equal(0.035f, held, 3);
        offset.MinusDown();
        // A press and release with no hold lowers the offset by one step of 0.005.
        offset.MinusUp();
        Wait(0.5f);
        Assert.Equal(held - 0.005f, CalibratePref.Calibrate, 4);
        Assert.Contains(CalibratePref.Calibrate.ToString(), Texts());
        Find<NaturallyCalibrateController>().BackButton();
        Wait(1);
        Assert.Equal("Setting", ActiveScene);
        // Back in settings the offset shows as "+0.03…".
        Assert.Contains("+0.03", Texts());
        Load("Calibrate", 0.1f);
        Tap();
        // A tap in the calibrate scene plays the clap sound at once, with no frame stepped.
        Assert.True(Find<TrackPlayController>().FireAndIce.ClapAudio.isPlaying);
    }

    // Calibrate tool.
    [Fact]
    public void CalibrateToolScrollsBeatTilesWithTheMusic()
    {
        // 105 BPM: a beat every 0.57 s; the centre flashes as each tile reaches it.
        Load("Calibrate Tool", 0.7f);
        var station = Find<BPMSimulationStationController>();
        // At 0.7 s the centre glow is mid-fade, neither fully on nor fully off.
        Assert.InRange(station.Center.CenterGlow.color.a, 0.1f, 0.9f);
        Wait(0.6f);
        // After 1.3 s in total, six beat tiles exist.
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<BPMSimulationTileController>().Length);
        Assert.True(station.MusicAudioSource.isPlaying);
        // The centre's time text follows the music, about 1.2 s in.
        Assert.InRange(float.Parse(station.Center.time.text), 1.1f, 1.3f);
        // The station has scrolled left with the beat to between -6.5 and -6.
        Assert.InRange(station.transform.localPosition.x, -6.5f, -6f);
    }

    // Song download.
    [Fact]
    public void DownloadedSongIsSavedAndPlayed()
    {
        using (var server = new SongServer(SongsFolder()))
        {
            PlayDownloadSong(server.Url);
            // Disposing the server ends the test's link to it, so later steps can only use the
            // saved file.
            WaitUntil(() => ActiveScene == "Gameplay");
        }
        Assert.Equal("Gameplay", ActiveScene);
        Assert.True(File.Exists(Path.Combine(Data, "song.electricvibes")));
        // A recorded size above zero shows the download was registered for the song, not only
        // written to disk.
        Assert.True(SongList.GetSong("electricvibes").AssetSizePreference.value > 0);
        // One key is spent per play: 20 becomes 19.
        Assert.Equal(19, PlayLifePref.GetFullKey());
        Wait(0.1f);
        Assert.Contains("Electric Vibes", Texts());

        // The next play loads the saved file, with no server.
        SceneManager.LoadScene("Select Song");
        Wait(0.1f);
        UnityEngine.Object.FindObjectsOfType<SelectSongButtonController>().First(b => b.SongID == 6).ButtonClicked();
        Find<SongViewController>().PlayButton(false);
        WaitUntil(() => ActiveScene == "Gameplay");
        Assert.Equal("Gameplay", ActiveScene);
    }

    [Theory]
    [InlineData("none")]
    [InlineData("closed")]
    [InlineData("404")]
    [InlineData("silent")]
    public void FailedDownloadShowsCantLoadAndSpendsNoKey(string server)
    {
        // Created for every case, but only the "silent" URL uses its port. It accepts connections
        // and never replies, so that case fails only on the 30 s timeout.
        var silent = new TcpListener(IPAddress.Loopback, 0); // takes connections and never answers: the 30 s time-out
        silent.Start();
        string log;
        // Only the 404 case gets a server, rooted at a folder with no song file, so every request
        // answers 404.
        using (var empty = server == "404" ? new SongServer(Path.Combine(Data, "empty")) : null)
        {
            // "none" gives no URL at all. "closed" gives a free port nobody listens on, so the
            // connection is refused.
            string url = server == "none" ? null : server == "closed" ? "http://127.0.0.1:" + FreePort() + "/"
                : server == "silent" ? "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/" : empty.Url;
            log = Output(() =>
            {
                PlayDownloadSong(url);
                // The 35 s limit outlasts the 30 s download timeout of the silent case.
                WaitUntil(() => Find<CantLoadSongController>() != null, 35);
                Wait(0.5f);
            });
        }
        silent.Stop();
        // The failure must be logged exactly once, not once per retry or callback.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "DownloadSongFailed"));
        Assert.Equal("Select Song", ActiveScene);
        Assert.Contains("Can't load the song", Texts());
        Assert.False(File.Exists(Path.Combine(Data, "song.electricvibes")));
        // Still 20 keys: a failed download spends none.
        Assert.Equal(20, PlayLifePref.GetFullKey());
        int loadings = UnityEngine.Object.FindObjectsOfType<GameplayLoadingController>().Length;
        Find<SongViewController>().PlayButton(false);
        // A second play creates one more loading screen, so the failure leaves play usable.
        Assert.Equal(loadings + 1, UnityEngine.Object.FindObjectsOfType<GameplayLoadingController>().Length);
    }

    // Audio analysis examples.
    [Fact]
    public void AudioAnalysisExamplesAnalyseAndPlayTheClip()
    {
        Start();
        var clip = Resources.Load<AudioClip>("unity");
        var analyze = new GameObject("Analyze").AddComponent<RhythmTool>();
        var a = analyze.gameObject.AddComponent<AnalyzeExample>();
        // Both fields are set before any frame runs, so the example's start-up finds its tool and
        // clip.
        a.rhythmTool = analyze;
        a.audioClip = clip;
        var data = new GameObject("Data").AddComponent<RhythmTool>();
        var d = data.gameObject.AddComponent<DataExample>();
        d.rhythmTool = data;
        d.audioClip = clip;
        string log = Output(() => Wait(1));
        Assert.DoesNotContain("Exception", log);
        foreach (var tool in new[] { analyze, data })
        {
            Assert.True(tool.songLoaded);
            Assert.Same(clip, tool.GetComponent<AudioSource>().clip);
            Assert.True(tool.GetComponent<AudioSource>().isPlaying);
            // A frame count above zero shows that analysis advanced while the clip played.
            Assert.True(tool.currentFrame > 0);
        }
    }

    // Editor tools.
    [Fact]
    public void TrackEditorArrangesACopiedTrackInEditMode()
    {
        // Edit mode is set before Start so the editor components run their edit-time code.
        EngineHost.EditMode = true;
        Start();
        var go = new GameObject("Track");
        var track = go.AddComponent<TrackController>();
        var copie = go.AddComponent<TrackCopie>();
        go.AddComponent<TrackEditor>();
        var from = Resources.Load<TrackController>("unity.h");
        copie.Copy(from, track, Resources.Load<TileController>("Tile"));
        Wait(0.1f);
        var laid = track.Tiles.Select(t => t.transform.localPosition).ToArray();
        // The copy is repeated to check that it replaces the track's tiles rather than adding to
        // them, and lays them out the same.
        copie.Copy(from, track, Resources.Load<TileController>("Tile")); // again, as each inspector change does
        Wait(0.1f);
        Assert.Equal(from.Tiles.Length, track.Tiles.Length);
        Assert.Equal(laid, track.Tiles.Select(t => t.transform.localPosition));
        // Copied tiles are numbered from 1.
        Assert.Equal("Tile 1", track.Tiles[0].name);
        Assert.Equal(from.AudioBPM, track.AudioBPM);
        // Distinct positions show the tiles were laid out, not left at one point.
        Assert.NotEqual(track.Tiles[0].transform.position, track.Tiles[1].transform.position);
        Assert.NotNull(go.GetComponent<TrackEditor>());
    }

    // Debug tools.
    [Fact]
    public void DebugToolsCountFpsShakeTheCameraAndPlayNativeAudio()
    {
        Start();
        var fps = new GameObject("FPS").AddComponent<Text>();
        fps.gameObject.AddComponent<FPS>();
        var cam = new GameObject("Camera");
        var shake = cam.AddComponent<DOTweenAnimation>();
        shake.id = "shake_cam";
        shake.animationType = DOTweenAnimationType.ShakePosition;
        shake.endValueV3 = new Vector3(1, 1, 0);
        shake.autoPlay = false;
        // The test component presumably plays the tween with id "shake_cam" on Space; autoPlay is
        // off so the camera stays still until then.
        cam.AddComponent<test>();
        var player = new GameObject("Native Audio").AddComponent<NativeAudioPlayer>();
        player.SoundName = "clap";
        string log = Output(() =>
        {
            Wait(0.5f);
            Assert.Equal(Vector3.zero, cam.transform.localPosition);
            EngineHost.PressKey(KeyCode.Space);
            Wait(0.1f);
            Assert.NotEqual(Vector3.zero, cam.transform.localPosition);
            Wait(0.4f);
            player.PlayAudio();
            // The player is destroyed right after playing, and the log must still show no
            // exception.
            UnityEngine.Object.Destroy(player.gameObject);
            Wait(0.1f);
        });
        // The FPS counter reads 60.00 under the host's frame stepping and is coloured green.
        Assert.Equal("60.00 FPS", fps.text);
        Assert.Equal(Color.green, fps.color);
        // After the shake ends, the camera is back at its origin.
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
        Assert.True(E7.Native.NativeAudio.Initialized);
        Assert.DoesNotContain("Exception", log);
    }

    // Keys refill one per 300 s from the saved time, capped at 20 (purchases may pass it); a spend keeps the part refilled.
    [Theory]
    [InlineData(17, 1.5, 0, 18, "02:2")]
    [InlineData(17, 3.4, 0, 20, null)]
    [InlineData(10, 1.5, -1, 10, "02:2")]
    [InlineData(18, 0.5, 5, 23, null)]
    public void KeysRefillOverTime(int stored, double refillsPassed, int add, int keys, string countdown)
    {
        Start();
        PlayLifePref.SetSingleKey(stored);
        // Moves the saved time back by that many 300 s refill periods. For 17 keys and 1.5
        // periods, one key is refilled (18) and 150 s remain, just under 02:30, so the text starts
        // "02:2".
        PlayLifePref.setLife(refillsPassed);
        // For 10 keys and 1.5 periods, 11 keys less 1 is 10, and the half-period already refilled
        // keeps the countdown at "02:2". For 18 keys and 0.5 periods, adding 5 gives 23, above the
        // cap of 20, so no countdown shows.
        if (add != 0) PlayLifePref.AddFullKey(add);
        SceneManager.LoadScene("Select Album");
        Wait(0.1f);
        var view = Find<PlayLifeViewController>();
        Assert.Equal(keys.ToString(), view.text.text);
        // The countdown is visible exactly when a countdown prefix is expected.
        Assert.Equal(countdown != null, view.countdown.timeCount.gameObject.activeSelf);
        if (countdown != null) Assert.StartsWith(countdown, view.countdown.timeCount.text);
    }

    // A key pack costs its coins when the balance covers the price; otherwise the not-enough-coin popup shows and nothing changes.
    [Theory]
    [InlineData(1000, 400, 30, false)]
    [InlineData(600, 0, 30, false)]
    [InlineData(599, 599, 20, true)]
    public void ShopKeyPurchaseSpendsCoins(int coins, int coinsLeft, int keys, bool notEnough)
    {
        CoinPref.addCoin(coins);
        Load("Select Album", 0.1f);
        Find<PlayLifeViewController>().ButtonClicked();
        Wait(0.1f);
        Find<ShopAnimationController>().ShowTabContent();
        // Item 1 is the 600-coin pack of 10 keys. 1000 coins leave 400 and 30 keys, 600 leave 0,
        // and 599 is refused with keys still at 20.
        Item<ShopKeyItemController>(1).ButtonClicked();
        Wait(0.7f);
        Assert.Equal(coinsLeft, CoinPref.getCoin());
        Assert.Equal(keys, PlayLifePref.GetFullKey());
        Assert.Equal(notEnough, Texts().Contains("Not enough diamonds. Get more in the shop?"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<CoinViewController>(), v => Assert.Equal(coinsLeft.ToString(), v.text.text));
        // Removing more coins than are held floors the balance at 0.
        CoinPref.addCoin(-10000);
        Assert.Equal(0, CoinPref.getCoin());
    }
}
