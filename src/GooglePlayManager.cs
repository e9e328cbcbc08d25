/*
 * Wraps Google Play Games sign-in and the leaderboard and achievement screens behind one eagerly
 * created static instance. Authenticate activates the Play Games platform, sets the default
 * leaderboard and signs in. The authenticating flag blocks overlapping attempts until the sign-in
 * callback clears it. ShowLeaderboard and ShowAchievements open their screen at once when the user
 * is signed in. Otherwise they sign in first and open the screen only on success.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayManager
{
    private bool authenticating;

    private static GooglePlayManager instance = new GooglePlayManager();
    public static GooglePlayManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool Authenticated
    {
        get
        {
            return Social.Active.localUser.authenticated;
        }
    }

    public void Authenticate()
    {
        // Rejects the call when the user is already signed in or a sign-in started here is still
        // pending, so activation and the callback run once per attempt.
        if (Authenticated || authenticating)
        {
            Singleton<UIDebugLabel>.Instance.Log("Ignoring repeated call to Authenticate().", eDEBUG_LEVEL.DEBUG_ERROR);
            return;
        }

        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate installs PlayGamesPlatform as Social.Active, which the cast on the next line
        // relies on.
        PlayGamesPlatform.Activate();
        ((PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI(GameIds.ID_GPGS.LeaderboardId);

        authenticating = true;
        Social.localUser.Authenticate((bool success) =>
        {
            // The flag is cleared before checking the result, so a failed sign-in still allows a
            // new attempt.
            authenticating = false;
            if (success)
            {
                Singleton<UIDebugLabel>.Instance.Log("You've successfully signed in", eDEBUG_LEVEL.DEBUG_ERROR);
            }
            else
            {
                Singleton<UIDebugLabel>.Instance.Log("Login failed for some reason", eDEBUG_LEVEL.DEBUG_ERROR);
            }
        });
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Instance.SignIn((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Instance.SignIn((bool success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    public void SignIn()
    {
        SignIn((bool success) =>
        {
            if (success)
            {
                Singleton<UIDebugLabel>.Instance.Log("You've successfully signed in", eDEBUG_LEVEL.DEBUG_ERROR);
            }
            else
            {
                Singleton<UIDebugLabel>.Instance.Log("Login failed for some reason", eDEBUG_LEVEL.DEBUG_ERROR);
            }
        });
    }

    public void SignIn(System.Action<bool> callBack)
    {
        // While an Authenticate call is pending this returns without ever calling callBack, so the
        // caller receives no result at all.
        if (authenticating) return;

        Social.localUser.Authenticate(callBack);
    }
}
