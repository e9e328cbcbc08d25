using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game in the test process, through the example's own scene and commands: a fresh
/// data folder (unless one is handed on), a fixed seed and no state left by another test. What the
/// game prints is kept and returned by each command.
/// </summary>
internal sealed class Game : IDisposable
{
    internal readonly string DataPath;
    readonly RuntimePlatform platform;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console;
    readonly Session session;

    internal Game(RuntimePlatform platform = RuntimePlatform.Android, string dataPath = null, int seed = 1, SystemLanguage language = SystemLanguage.English)
    {
        this.platform = platform;
        DataPath = dataPath ?? NewDataFolder();
        console = Console.Out;
        Console.SetOut(output);
        SoomlaStore.Reset();
        Everyplay.Reset();
        GameCenterManager.Reset();
        IOSSharedApplication.Reset();
        UIPopupDialog.PopupOpened = false;
        CachedDataManager.LastFreeGiftReceivedTime = DateTime.MinValue;
        typeof(GooglePlayManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Activator.CreateInstance(typeof(GooglePlayManager), true));
        session = new Session(platform, DataPath, seed, language);
    }

    /// <summary>A game whose tutorial was played on an earlier start, started again on the home screen.</summary>
    internal static Game AtHome(RuntimePlatform platform = RuntimePlatform.Android, int seed = 1)
    {
        string data = NewDataFolder();
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"ints\":{\"cosmos-game-tutorial-done\":1},\"strings\":{}}");
        var game = new Game(platform, data, seed);
        game.Do("wait 3");
        return game;
    }

    /// <summary>The scene object of that name.</summary>
    internal static GameObject Find(string name) => Engine.objects.Find(go => go.name == name);

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>An instance field of the object, by name, whatever its visibility.</summary>
    internal static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);

    internal static void Set(object o, string name, object value) => o.GetType().GetField(name, Any).SetValue(o, value);

    /// <summary>Whether some sound source in the scene is playing that clip.</summary>
    internal static bool Sounding(string clip) =>
        Engine.objects.Any(go => go.GetComponent<AudioSource>() is AudioSource s && s.isPlaying && s.clip.name == clip);

    static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "cosmos-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    internal string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
            session.Run(command);
        return output.ToString().Substring(start);
    }

    internal string Output => output.ToString();

    /// <summary>Runs the action and returns what was printed meanwhile.</summary>
    internal string Printed(Action action)
    {
        int start = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(start);
    }

    /// <summary>The saved PlayerPrefs file as it stands.</summary>
    internal string Prefs => File.ReadAllText(Path.Combine(DataPath, "playerprefs.json"));

    /// <summary>Plays a round that clears the stages, ends with the score given and the core destroyed (the
    /// debug key D), then waits; returns what was printed.</summary>
    internal string GameOver(int score, int stages = 0, double wait = 3)
    {
        string printed = Do("tap play", "wait 0.5");
        for (int i = 0; i < stages; i++)
            printed += Do("key space", "wait 0.2");
        GameManager.Instance.AddScore(score - GameManager.Instance.Score);
        return printed + Do("key d", "wait " + wait);
    }

    /// <summary>The first line of `screen`: phase, state, stage, score, best, stars and core.</summary>
    internal string State => Do("screen").Split('\n')[0].Trim();

    internal string Shown => Do("screen").Split('\n')[1].Trim();

    /// <summary>Ends this start and starts the game again on the same data folder.</summary>
    internal Game Restart(int seed = 1)
    {
        End(false);
        return new Game(platform, DataPath, seed);
    }

    /// <summary>Ends the game and deletes its data folder.</summary>
    public void Dispose() => End(true);

    void End(bool deleteData)
    {
        Console.SetOut(console);
        if (deleteData && Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    /// <summary>Runs the example on Android as its own process, for the paths that end the program; with no data
    /// folder given, on a new one that is deleted after.</summary>
    internal static string RunProcess(string dataPath, params string[] commands)
    {
        string data = dataPath ?? NewDataFolder();
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (string arg in new[] { typeof(Session).Assembly.Location, "--platform", "Android", "--data", data, "--seed", "1" })
            start.ArgumentList.Add(arg);
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string text = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (dataPath == null && Directory.Exists(data))
            Directory.Delete(data, true);
        return text;
    }
}
