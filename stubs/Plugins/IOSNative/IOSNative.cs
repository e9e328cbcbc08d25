// Stand-in for the iOS native plug-in: Game Center (sign-in, best scores, achievement percents, the
// player's loaded score), the URL check (no installed app takes a scheme) and mail. Each call prints a
// `gamecenter: ` or `ios: ` line.
using System;
using System.Collections.Generic;

// The game's code has `using UnionAssets.FLE;` but names nothing from it.
namespace UnionAssets.FLE { }

public class ISN_CheckUrlResult
{
    public bool IsSucceeded { get; }
    public string url { get; }

    internal ISN_CheckUrlResult(string url, bool succeeded)
    {
        this.url = url;
        IsSucceeded = succeeded;
    }
}

public class GK_Score
{
    readonly long score;

    internal GK_Score(long score) { this.score = score; }

    public long GetLongScore() => score;
}

public class GK_PlayerScoreLoadedResult
{
    public bool IsSucceeded { get; }
    public GK_Score loadedScore { get; }

    internal GK_PlayerScoreLoadedResult(GK_Score score, bool succeeded)
    {
        loadedScore = score;
        IsSucceeded = succeeded;
    }
}

public static class GameCenterManager
{
    static bool signedIn;
    static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();

    public static event Action<GK_PlayerScoreLoadedResult> OnPlayerScoreLoaded;

    internal static void Reset()
    {
        signedIn = false;
        scores.Clear();
        achievements.Clear();
        OnPlayerScoreLoaded = null;
    }

    public static void Init()
    {
        signedIn = true;
        Console.WriteLine("gamecenter: player signed in");
    }

    /// <summary>Game Center keeps the best score of each leaderboard.</summary>
    public static void ReportScore(long score, string leaderboardId)
    {
        scores[leaderboardId] = Math.Max(score, scores.TryGetValue(leaderboardId, out long best) ? best : long.MinValue);
        Console.WriteLine("gamecenter: score " + score + " to " + leaderboardId + " (best " + scores[leaderboardId] + ")");
    }

    public static void SubmitAchievement(float percent, string achievementId)
    {
        achievements[achievementId] = Math.Max(percent, GetAchievementProgress(achievementId));
        Console.WriteLine("gamecenter: achievement " + achievementId + " at " + achievements[achievementId] + "%");
    }

    public static float GetAchievementProgress(string achievementId) =>
        achievements.TryGetValue(achievementId, out float percent) ? percent : 0f;

    /// <summary>Answers through OnPlayerScoreLoaded with the score held, 0 when none; it fails before sign-in.</summary>
    public static void LoadCurrentPlayerScore(string leaderboardId)
    {
        long held = scores.TryGetValue(leaderboardId, out long best) ? best : 0;
        Console.WriteLine("gamecenter: player score on " + leaderboardId + (signedIn ? " loaded: " + held : " not loaded: not signed in"));
        OnPlayerScoreLoaded?.Invoke(new GK_PlayerScoreLoadedResult(new GK_Score(held), signedIn));
    }
}

public class ISN_Singleton<T> where T : new()
{
    static T instance;

    public static T Instance => instance ??= new T();
}

public class IOSSharedApplication
{
    public static event Action<ISN_CheckUrlResult> OnUrlCheckResultAction;

    internal static void Reset() => OnUrlCheckResultAction = null;

    /// <summary>No installed app takes the scheme.</summary>
    public void CheckUrl(string url)
    {
        Console.WriteLine("ios: check " + url + ": no installed app takes it");
        OnUrlCheckResultAction?.Invoke(new ISN_CheckUrlResult(url, false));
    }
}

public class IOSSocialManager
{
    public void SendMail(string subject, string body, string recipients) =>
        Console.WriteLine("ios: mail to " + recipients + ", subject \"" + subject + "\": " + body);
}
