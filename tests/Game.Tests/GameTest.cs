using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does (its scene builders and resources, the stand-in clock) on a fresh save.
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;   // as the host runs
        Directory.CreateDirectory(Data);
        EngineHost.DataPath = Data;
        EngineHost.EditMode = false;
        EngineHost.Reset();
        Scenes.SongServer = null;
        SongList.Init();
        UserLevelList.Levels[0].RewardReceived.value = true;   // as the level table's first build in a process does
        GameplayController.GameplayCount = 0;
        SelectSongController.AlbumID = 0;
        GameplayController.playingInfo = new GameplayController.LevelPlayingInfo();
        ScoreCountController.InitScoresValue = null;
    }

    // Loads "Start Scene" like the host; the later scenes follow from the game's own calls.
    protected static void Start() { Scenes.Start(); }

    protected static void Wait(float seconds) { EngineHost.Run(seconds); }

    protected static void Tap() { EngineHost.SetMouseButton(0, true); EngineHost.Step(); EngineHost.SetMouseButton(0, false); EngineHost.Step(); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    // Every active text on screen, as the host's "screen" command lists them.
    protected static List<string> Texts()
    {
        return EngineHost.LoadedScenes.SelectMany(s => s.GetRootGameObjects())
            .SelectMany(r => r.GetComponentsInChildren<UnityEngine.UI.Text>(false))
            .Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToList();
    }

    // What the game prints (the engine logs exceptions from scripts there).
    protected static string Output(Action run)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { run(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
