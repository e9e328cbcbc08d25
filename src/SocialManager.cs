/*
 * Routes leaderboard scores and achievement progress to the current platform: Play Games through
 * the Social API on Android, and GameCenterManager on iPhone. Every other platform does nothing.
 * Android reports are sent only while the local user is authenticated, while the iPhone paths
 * carry no such check. Each achievement id array is paired by index with its threshold array, so
 * paired arrays must have matching lengths.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;


public class SocialManager : Singleton<SocialManager>
{
    public void PostScoreToLeaderboard(int score)
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (Social.localUser.authenticated == true)
                {
                    Social.ReportScore(score, GameIds.ID_GPGS.LeaderboardId, null);
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                GameCenterManager.ReportScore(score, GameIds.ID_GameCenter.LeaderboardId);
                break;
        }
    }

    public void UnlockSpecificAchievement(string id)
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (true == Social.localUser.authenticated)
                {
                    Social.ReportProgress(id, 100.0f, null);
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                GameCenterManager.SubmitAchievement(100.0f, id);
                break;
        }
    }

    public void IncreasePlayTimeCount()
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, null);
                if (true == Social.localUser.authenticated)
                {
                    // Play Games counts steps itself, so each call adds one step per listed
                    // achievement. The cast requires the active social platform to be
                    // PlayGamesPlatform.
                    for (int i = 0; i < GameIds.ID_GPGS.IncPlayTimeCount.Length; i++)
                    {
                        ((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement(GameIds.ID_GPGS.IncPlayTimeCount[i], 1, null);
                    }
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                for (int i = 0; i < GameIds.ID_GameCenter.IncPlayTimeCount.Length; i++)
                {
                    string id = GameIds.ID_GameCenter.IncPlayTimeCount[i];

                    // Game Center takes a percentage, so each call adds 100 / required to the
                    // stored progress. With a PlayTimeRequired of 50, that is 2 percent per call.
                    var accProgress = GameCenterManager.GetAchievementProgress(id);
                    GameCenterManager.SubmitAchievement(accProgress + (100f / GameIds.ID_GameCenter.PlayTimeRequired[i]), id);
                }
                break;
        }
    }

    public void UnlockAchievementScoreReach(int score)
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (true == Social.localUser.authenticated)
                {
                    for (int i = 0; i < GameIds.ID_GPGS.ForScore.Length; i++)
                    {
                        // A threshold at or below the score qualifies, so every lower score
                        // achievement is reported again on each call.
                        if (GameIds.ID_GPGS.ScoreRequired[i] <= score)
                        {
                            Social.ReportProgress(GameIds.ID_GPGS.ForScore[i], 100.0f, null);
                        }
                    }
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                for(int i=0; i< GameIds.ID_GameCenter.ForScore.Length; ++i)
                {
                    if (GameIds.ID_GameCenter.ScoreRequired[i] <= score)
                    {
                        GameCenterManager.SubmitAchievement(100.0f, GameIds.ID_GameCenter.ForScore[i]);
                    }
                }
                break;
        }
    }

    public bool UnlockAchievementSpecificScore(int score)
    {
        // Returns true only if some achievement's required score equals the score exactly and a
        // report was sent. An unauthenticated Android user and all other platforms get false.
        bool isReported = false;

        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (true == Social.localUser.authenticated)
                {
                    for (int i = 0; i < GameIds.ID_GPGS.ForSpecificScore.Length; i++)
                    {
                        if (GameIds.ID_GPGS.SpecificScoreRequired[i] == score)
                        {
                            Social.ReportProgress(GameIds.ID_GPGS.ForSpecificScore[i], 100.0f, null);
                            isReported = true;
                        }
                    }
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                for (int i = 0; i < GameIds.ID_GameCenter.ForSpecificScore.Length; i++)
                {
                    if (GameIds.ID_GameCenter.SpecificScoreRequired[i] == score)
                    {
                        GameCenterManager.SubmitAchievement(100.0f, GameIds.ID_GameCenter.ForSpecificScore[i]);
                        isReported = true;
                    }
                }
                break;
        }

        return isReported;
    }

    public void IncreaseTotalPlayDays(int days)
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (true == Social.localUser.authenticated)
                {
                    for (int i = 0; i < GameIds.ID_GPGS.IncPlayDays.Length; i++)
                    {
                        ((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement(GameIds.ID_GPGS.IncPlayDays[i], days, null);
                    }
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                for (int i = 0; i < GameIds.ID_GameCenter.IncPlayDays.Length; i++)
                {
                    string id = GameIds.ID_GameCenter.IncPlayDays[i];

                    var accProgress = GameCenterManager.GetAchievementProgress(id);
                    // The percentage scales with days: a DaysRequired of 30 and 3 days add (100 /
                    // 30) * 3 = 10 percent.
                    GameCenterManager.SubmitAchievement(accProgress + (100f / GameIds.ID_GameCenter.DaysRequired[i]) * days, id);
                }
                break;
        }
    }

    public void UnlockAchievementProtectorCount(int count)
    {
        switch (Application.platform)
        {
            case (RuntimePlatform.Android):
                if (true == Social.localUser.authenticated)
                {
                    for (int i = 0; i < GameIds.ID_GPGS.ProtectorCount.Length; i++)
                    {
                        // Like the score thresholds, every count requirement at or below count is
                        // reported, including ones met earlier.
                        if (GameIds.ID_GPGS.ProtectorCountRequired[i] <= count)
                        {
                            Social.ReportProgress(GameIds.ID_GPGS.ProtectorCount[i], 100.0f, null);
                        }
                    }
                }
                break;
            case (RuntimePlatform.IPhonePlayer):
                for (int i = 0; i < GameIds.ID_GameCenter.ProtectorCount.Length; i++)
                {
                    if (GameIds.ID_GameCenter.ProtectorCountRequired[i] <= count)
                    {
                        GameCenterManager.SubmitAchievement(100.0f, GameIds.ID_GameCenter.ProtectorCount[i]);
                    }
                }
                break;
        }
    }
}
