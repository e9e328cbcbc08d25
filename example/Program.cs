using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds and loads the scene, then reads commands, one a line, and runs frames for them.
/// </summary>
internal static class Program
{
    const string Usage = "usage: dotnet run --project example -- [--platform Android|IPhonePlayer] [--data DIR] [--seed N]";

    static int Main(string[] args)
    {
        var platform = RuntimePlatform.Android;
        string data = "cosmos-data";
        int seed = Environment.TickCount;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--platform" when Enum.TryParse(args[i + 1], out RuntimePlatform p):
                    platform = p;
                    break;
                case "--data":
                    data = args[i + 1];
                    break;
                case "--seed" when int.TryParse(args[i + 1], out int s):
                    seed = s;
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }
        if (args.Length % 2 != 0)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        var session = new Session(platform, Path.GetFullPath(data), seed);
        string line;
        while ((line = Console.ReadLine()) != null)
            session.Run(line);
        return 0;
    }
}

/// <summary>One start of the game: the scene loaded on a platform and data folder, driven by commands.</summary>
internal sealed class Session
{
    readonly Scene scene;

    internal Session(RuntimePlatform platform, string dataPath, int seed, SystemLanguage language = SystemLanguage.English)
    {
        Engine.Reset();
        Application.platform = platform;
        Application.systemLanguage = language;
        Application.persistentDataPath = dataPath;
        Application.version = Scene.Version;
        UnityEngine.Random.Seed(seed);
        scene = Scene.Build();
        Engine.Load();
    }

    internal void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        double[] numbers = words.Skip(1).Select(w => double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : double.NaN).ToArray();
        switch (words[0])
        {
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                Wait(numbers[0]);
                break;
            case "key" when words.Length == 2:
                Key(words[1]);
                break;
            case "drag" when numbers.Length == 5 && !numbers.Any(double.IsNaN):
                Drag(new Vector2((float)numbers[0], (float)numbers[1]), new Vector2((float)numbers[2], (float)numbers[3]), numbers[4]);
                break;
            case "tap" when words.Length == 2 || (words.Length == 3 && int.TryParse(words[2], out _)):
                Tap(words[1], words.Length == 3 ? int.Parse(words[2]) : 1);
                break;
            case "background" when words.Length == 1:
                Engine.Broadcast("OnApplicationPause", true);
                Engine.Broadcast("OnApplicationPause", false);
                break;
            case "screen" when words.Length == 1:
                Screen();
                break;
            case "quit" when words.Length == 1:
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    /// <summary>Runs frames for the seconds of game time.</summary>
    internal void Wait(double seconds)
    {
        for (double passed = 0; passed < seconds - 1e-9; passed += Engine.FrameLength)
            Engine.Frame();
    }

    void Key(string name)
    {
        KeyCode key;
        switch (name)
        {
            case "space": key = KeyCode.Space; break;
            case "d": key = KeyCode.D; break;
            case "s": key = KeyCode.S; break;
            case "escape": key = KeyCode.Escape; break;
            default:
                Console.WriteLine("unknown key: " + name);
                return;
        }
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
        Engine.Frame();
    }

    /// <summary>One finger drags from the first point to the second over the seconds, then lifts.</summary>
    void Drag(Vector2 from, Vector2 to, double seconds)
    {
        int steps = Math.Max(1, (int)Math.Round(seconds / Engine.FrameLength));
        Input.SetTouch(from, TouchPhase.Began);
        Engine.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Input.SetTouch(Vector2.Lerp(from, to, i / (float)steps), i == steps ? TouchPhase.Ended : TouchPhase.Moved);
            Engine.Frame();
        }
    }

    void Tap(string name, int index)
    {
        if (name == "play")
        {
            Vector3 point = Camera.main.WorldToScreenPoint(scene.PlayButton.transform.position);
            if (!scene.PlayButton.activeInHierarchy || point.x < 0 || point.y < 0 || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height)
            {
                Console.WriteLine("tap play: not on screen");
                return;
            }
            Input.SetTouch(point, TouchPhase.Began);
        }
        else if (name == "item")
        {
            if (index < 1 || index > scene.ShopDisplay.childCount || !scene.ShopDisplay.gameObject.activeInHierarchy)
            {
                Console.WriteLine("tap item " + index + ": not on screen");
                return;
            }
            scene.ShopDisplay.GetChild(index - 1).GetComponent<UIProtectorItem>().OnClick();
        }
        else
        {
            var buttons = scene.Taps.Where(t => t.name == name).ToList();
            if (buttons.Count == 0)
            {
                Console.WriteLine("tap " + name + ": no such button");
                return;
            }
            var shown = buttons.FirstOrDefault(t => t.button.activeInHierarchy);
            if (shown.button == null)
            {
                Console.WriteLine("tap " + name + ": not on screen");
                return;
            }
            shown.action();
        }
        Engine.Frame();
    }

    /// <summary>Prints the game's state, then the active UI objects in scene order with their texts and toggle states.</summary>
    void Screen()
    {
        GameManager game = GameManager.Instance;
        Console.WriteLine("phase " + UIManager.Instance.Phase + " state " + game.State + " stage " + game.Stage +
            " score " + Mathf.FloorToInt(game.Score) + " best " + game.HighScore +
            " stars " + StoreInventory.GetItemBalance(CosmosAssets.STAR_CURRENCY_ITEM_ID) +
            " core " + Mathf.Round(game.Center.Stability));
        var shown = new[] { scene.PlayButton }.Concat(Engine.Subtree(scene.Canvas.gameObject).Skip(1))
            .Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<Text>() is Text text ? go.name + " \"" + text.text.TrimEnd('\n').Replace("\n", "\\n") + "\""
                : go.GetComponent<Toggle>() is Toggle toggle ? go.name + (toggle.isOn ? " on" : " off") : go.name);
        Console.WriteLine("shown: " + string.Join(", ", shown));
    }
}
