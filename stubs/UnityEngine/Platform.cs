// Stand-in for the Unity engine's platform services: application, time, input, saved preferences,
// logging, device information, the social API and the Android Java bridge. What belongs to a device
// is printed or answered the simplest truthful way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's platform services for a console host: the engine feeds input and time and
    /// stores preferences, and calls that belong to a device are printed or answered with fixed or
    /// host values.
    /// </summary>
    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        public static string version { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static int targetFrameRate { get; set; }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            // Unity reads these from the build's settings and the device; here they are fixed
            // defaults until code in this assembly sets them.
            version = "1.0.0";
            persistentDataPath = ".";
            targetFrameRate = -1;
        }

        static Application() => Reset();

        /// <summary>Sends OnApplicationQuit, then ends the program unless a handler cancelled the quit.</summary>
        public static void Quit() => Engine.Quit();

        public static void CancelQuit() => Engine.CancelQuit();

        /// <summary>
        /// Unity hands the address to the device's browser or handler; this only prints it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }

    public static class Time
    {
        internal static double now;
        internal static double unscaledNow;
        static float delta;
        static float scale = 1f;

        public static float deltaTime => delta;
        public static float time => (float)now;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(double frameLength)
        {
            delta = (float)(frameLength * scale);
            now += delta;
            unscaledNow += frameLength;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            delta = 0f;
            scale = 1f;
        }
    }

    public enum KeyCode { D, S, Space, Escape }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>What the host hands in for one frame; a touch that begins also presses the mouse button,
    /// as a phone's touches do.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static Vector3 mouse;

        internal static void Press(KeyCode key) => down.Add(key);
        internal static void Release(KeyCode key) => up.Add(key);

        internal static void SetTouch(Vector2 position, TouchPhase phase)
        {
            current = new[] { new Touch { position = position, phase = phase } };
            mouse = position;
        }

        internal static void Clear()
        {
            down.Clear();
            up.Clear();
            current = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && current.Any(t => t.phase == TouchPhase.Began);
        public static Vector3 mousePosition => mouse;
        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
    }

    /// <summary>Kept in memory; Save writes them to a file in the data folder, read back at the next start.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        /// <summary>
        /// Unity keeps preferences in the platform's own store, such as the registry, a plist or
        /// shared preferences; here they go to a JSON file in persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Reset() => store = null;

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.strings.Remove(key);
            Data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Data.ints.Remove(key);
            Data.strings[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public static class Debug
    {
        /// <summary>As in a development build.</summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Print("log: ", message);
        public static void LogWarning(object message) => Print("warning: ", message);
        public static void LogError(object message) => Print("error: ", message);

        internal static void LogException(Exception e) => Print("error: ", e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);

        /// <summary>
        /// Unity draws the line in the editor's Scene view; here nothing is drawn.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Print(string prefix, object message)
        {
            foreach (string line in (message ?? "Null").ToString().Split('\n'))
                Console.WriteLine(prefix + line.TrimEnd('\r'));
        }
    }

    /// <summary>
    /// Both answer for the host machine, not a phone: the machine's name stands in for the device
    /// model, and the host's description for the operating system.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>Until a platform is made active, Game Center on an iPhone, else a local one; neither signs a user in.</summary>
        public static ISocialPlatform Active
        {
            get { return active ??= Application.platform == RuntimePlatform.IPhonePlayer ? new GameCenterPlatform() : new LocalPlatform(); }
            set { active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        /// <summary>The engine's own platform: no service behind it, so nothing signs in or is reported.</summary>
        class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;

            /// <summary>
            /// Unity's own local platform signs its user in and reports success; this one refuses
            /// every sign-in and report.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("social: local user cannot sign in");
                callback?.Invoke(false);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                Console.WriteLine("social: score " + score + " to " + board + " refused: not signed in");
                callback?.Invoke(false);
            }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                Console.WriteLine("social: progress " + progress + " on " + achievementID + " refused: not signed in");
                callback?.Invoke(false);
            }

            public virtual void ShowAchievementsUI() => Console.WriteLine("social: achievements of the local user: none");

            public virtual void ShowLeaderboardUI() => Console.WriteLine("social: leaderboard of the local user: none");
        }

        /// <summary>The engine's Game Center platform on an iPhone: its screens are the device's, so showing one is printed.</summary>
        sealed class GameCenterPlatform : LocalPlatform
        {
            public override void ShowAchievementsUI() => Console.WriteLine("gamecenter: achievements shown");

            public override void ShowLeaderboardUI() => Console.WriteLine("gamecenter: leaderboard shown");
        }
    }

    /// <summary>Records and prints each call made through it; a file's exists is answered from the real file. Off
    /// Android there is no Java VM, so creating one throws.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args) : this(className, args, true) { }

        internal AndroidJavaObject(string className, object[] args, bool print)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new InvalidOperationException("no Java VM on " + Application.platform);
            this.className = className;
            this.args = args ?? new object[0];
            if (print)
                Console.WriteLine("android: new " + className + "(" + Describe(this.args) + ")");
        }

        public override string ToString() => className;

        static string Describe(object[] args) => string.Join(", ", args.Select(a => a is string s ? "\"" + s.Replace("\n", "\\n") + "\"" : a?.ToString() ?? "null"));

        /// <summary>
        /// Strings come back as the class and member joined by a dot, and other value types as
        /// their default, rather than any result from Java.
        /// </summary>
        object Answer(Type type, string member, object[] callArgs)
        {
            Console.WriteLine("android: " + className + "." + member + (callArgs == null ? "" : "(" + Describe(callArgs) + ")"));
            if (type == typeof(void))
                return null;
            if (type == typeof(bool) && className == "java.io.File" && member == "exists")
                return File.Exists((string)args[0]);
            if (type == typeof(string))
                return className + "." + member;
            if (type == typeof(AndroidJavaObject))
                return new AndroidJavaObject(className + "." + member + (callArgs == null ? "" : "()"), callArgs, false);
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public void Call(string methodName, params object[] args) => Answer(typeof(void), methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)Answer(typeof(T), methodName, args);

        public T GetStatic<T>(string fieldName) => (T)Answer(typeof(T), fieldName, null);

        public T CallStatic<T>(string methodName, params object[] args) => (T)Answer(typeof(T), methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null, false) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
