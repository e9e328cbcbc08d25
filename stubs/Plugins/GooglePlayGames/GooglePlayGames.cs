// Stand-in for the Google Play Games plug-in: Activate makes it the social platform; signing in
// succeeds; scores (the best per leaderboard), achievement progress and increments are kept for the
// run and printed as `social: ` lines, and the leaderboard and achievements screens print what they
// would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        readonly PlayGamesUser user = new PlayGamesUser();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        string defaultLeaderboard;

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser => user;

        public void SetDefaultLeaderboardForUI(string leaderboardId) => defaultLeaderboard = leaderboardId;

        bool SignedIn(string what, Action<bool> callback)
        {
            if (user.authenticated)
                return true;
            Console.WriteLine("social: " + what + " refused: not signed in");
            callback?.Invoke(false);
            return false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!SignedIn("score " + score + " to " + board, callback))
                return;
            // The highest score always counts as best here, whereas a real Play Games leaderboard
            // may rank lower scores as better.
            scores[board] = Math.Max(score, scores.TryGetValue(board, out long best) ? best : long.MinValue);
            Console.WriteLine("social: score " + score + " to " + board + " (best " + scores[board] + ")");
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (!SignedIn("progress on " + achievementID, callback))
                return;
            progress[achievementID] = Math.Max(value, progress.TryGetValue(achievementID, out double held) ? held : 0.0);
            Console.WriteLine("social: achievement " + achievementID + " at " + progress[achievementID] + "%");
            callback?.Invoke(true);
        }

        public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback)
        {
            if (!SignedIn("increment of " + achievementID, callback))
                return;
            // Steps add up without limit here, whereas the real service stops at the achievement's
            // total steps.
            steps[achievementID] = stepsToIncrement + (steps.TryGetValue(achievementID, out int held) ? held : 0);
            Console.WriteLine("social: achievement " + achievementID + " incremented by " + stepsToIncrement + " to " + steps[achievementID]);
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI()
        {
            IEnumerable<string> shown = progress.Select(p => p.Key + " " + p.Value + "%").Concat(steps.Select(s => s.Key + " " + s.Value + " steps"));
            Console.WriteLine("social: achievements shown: " + (shown.Any() ? string.Join(", ", shown) : "none yet"));
        }

        public void ShowLeaderboardUI() =>
            Console.WriteLine("social: leaderboard " + defaultLeaderboard + " shown: best " + (scores.TryGetValue(defaultLeaderboard ?? "", out long best) ? best.ToString() : "none yet"));

        sealed class PlayGamesUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds at once with no sign-in screen, whereas the real plug-in can
            /// fail or be cancelled by the player.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("social: signed in to Google Play Games");
                callback?.Invoke(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}
