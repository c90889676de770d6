// Test helper: starts the game as the start does (the scene, its assets and string tables, the stand-in
// player) in a fresh data folder, with a fixed seed, and plays typed commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun
{
    public readonly Player Player = new Player(null);
    /// <summary>
    /// Static because Seed's Awake has no reference to the run that created it.
    /// </summary>
    private static int seed;

    /// <summary>Reseeds the game's random numbers after every Awake, before the map is painted.</summary>
    [DefaultExecutionOrder(1000)]
    private sealed class Seed : MonoBehaviour
    {
        private void Awake() => GameRng.Reseed(seed);
    }

    /// <summary>A new run; keepData keeps the data folder of the run before (PlayerPrefs, autosave).</summary>
    public static GameRun Start(int rngSeed = 1, bool tutorial = false, bool resume = false, bool keepData = false)
    {
        // With keepData the variable keeps the folder set by the run before, so that run's
        // PlayerPrefs and autosave are seen.
        if (!keepData)
        {
            string dir = Path.Combine(Path.GetTempPath(), "hexcity-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        }
        StringTables.Load(Path.Combine(AppContext.BaseDirectory, "Assets", "strings.json"));
        if (tutorial) PlayerPrefs.SetInt("StartWithTutorial", 1);
        GameSession.ShouldLoadAutosave = resume;
        Engine.Errors.Clear();
        // Must be set before Player.Start, because Seed's Awake reads it during the start.
        seed = rngSeed;
        var run = new GameRun();
        run.Player.Start(() =>
        {
            GameScene.Build();
            new GameObject("Seed").AddComponent<Seed>();
        });
        return run;
    }

    public string Do(params string[] commands)
    {
        string last = "";
        // Every command is played, but only the output of the last one is returned.
        foreach (var c in commands) last = Player.Do(c);
        return last;
    }

    public string Screen() => Player.Do("screen");

    /// <summary>Closes the help, passes the begin-year panel and takes the first decree offered.</summary>
    public GameRun ToFirstTurn()
    {
        Do("click HelpClose", "wait 3", "click BeginYearContinue", "wait 6", "click DecreeChoice", "wait 2");
        return this;
    }

    /// <summary>The map line of a cell in the last screen, e.g. "(0, 0) Prairie Idle".</summary>
    public static string Cell(string screen, int x, int y)
    {
        // Multiline makes ^ and $ match one screen line. Negative coordinates match as written:
        // Cell(s, 0, -1) finds "(0, -1) Prairie Idle".
        var m = Regex.Match(screen, $@"^\s*\({x}, {y}\) .*$", RegexOptions.Multiline);
        return m.Success ? m.Value.Trim() : null;
    }

    public void AssertNoErrors() => Assert.Empty(Engine.Errors);
}
