/*
 * Drives the game through the Game harness to check its settings, menu, link, recording, social,
 * notification, analytics and label services on Android and, where IPhonePlayer is passed, on iOS.
 * Most tests start at the home screen through Game.AtHome and feed scripted steps to Do, which
 * returns the lines printed while they ran. They then check that output, the harness's Shown and
 * State summaries, or scene objects found by name. Tests that need saved data call Restart and
 * check what the fresh start reads back.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Platform argument passed to Game.AtHome when a test runs as iOS.
    /// </summary>
    const RuntimePlatform IOS = RuntimePlatform.IPhonePlayer;

    /// <summary>
    /// Finds a scene object by name and returns its AudioSource, so a test can see whether the
    /// ambient music is playing.
    /// </summary>
    static AudioSource Source(string name) => Game.Find(name).GetComponent<AudioSource>();

    [Fact]
    public void SettingsTogglesApplySaveAndReadBackOnTheNextStart()
    {
        // The first music tap stops the ambient loop; after a one-second wait, a second tap starts
        // it again.
        var game = Game.AtHome();
        game.Do("tap menu", "tap music");
        Assert.False(Source("ambient").isPlaying);
        game.Do("wait 1", "tap music");
        Assert.True(Source("ambient").isPlaying);
        // Two sound taps leave sound on, so the second tap is heard as the toggle sound; the
        // battery toggle then drops the target frame rate to 30.
        game.Do("tap sound", "tap sound");
        Assert.True(Game.Sounding("toggle"));
        game.Do("tap battery");
        Assert.Equal(30, Application.targetFrameRate);
        game.Do("tap music", "tap sound");
        // Prefs is matched against JSON-style fragments: each saved setting is a quoted key
        // followed by 1 for on or 0 for off.
        foreach (string saved in new[] { "conserving-battery-mode\":1", "music-on\":0", "sound-on\":0" })
            Assert.Contains(saved, game.Prefs);

        game = game.Restart();
        using (game)
        {
            // After the restart and a three-second wait, the toggles and frame rate must come from
            // the saved prefs: battery on, music and sound off, 30 frames a second, no ambient
            // music.
            game.Do("wait 3");
            Assert.True(Game.Find("battery").GetComponent<Toggle>().isOn);
            Assert.False(Game.Find("music").GetComponent<Toggle>().isOn);
            Assert.False(Game.Find("sound").GetComponent<Toggle>().isOn);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.False(Source("ambient").isPlaying);
            // Turning battery mode off restores 60 frames a second; with sound still off, starting
            // play must make no start sound.
            game.Do("tap menu", "tap battery");
            Assert.Equal(60, Application.targetFrameRate);
            game.Do("tap play");
            Assert.False(Game.Sounding("start_game"));
        }
    }

    [Fact]
    public void MenuOpensAndClosesOverTheShopAndCreditsAndReplaysTheTutorial()
    {
        using var game = Game.AtHome();
        // Opening the menu from the shop closes the shop panel.
        game.Do("tap shop", "tap menu");
        Assert.False(Game.Find("shop panel").activeSelf);
        Assert.True(Game.Find("menu panel").activeSelf);
        ((RectTransform)Game.Find("credit content").transform).anchoredPosition = new Vector2(0f, 500f);
        game.Do("tap credits");
        Assert.False(Game.Find("menu panel").activeSelf);
        Assert.True(Game.Find("credits").activeSelf);
        Assert.Equal(Vector2.zero, ((RectTransform)Game.Find("credit content").transform).anchoredPosition);
        // The first menu tap closes the credits, and the second closes the menu itself.
        game.Do("tap menu");
        Assert.False(Game.Find("credits").activeSelf);
        game.Do("tap menu");
        Assert.False(Game.Find("menu panel").activeSelf);
        // Replaying the tutorial from the menu puts both phase and state in TUTORIAL and shows the
        // spin hint.
        game.Do("tap menu", "tap tutorial", "wait 1");
        Assert.StartsWith("phase TUTORIAL state TUTORIAL", game.State);
        Assert.Contains("tutorial spin label", game.Shown);
    }

    [Fact]
    public void LinksOpenTheirPagesOnAndroid()
    {
        using var game = Game.AtHome();
        // Do returns every url line that the taps print, in order, so one string covers the store
        // page and both composer pages.
        string printed = game.Do("tap menu", "tap rate", "tap credits", "tap twomd", "tap hakan");
        Assert.Contains("url: https://play.google.com/store/apps/details?id=", printed);
        Assert.Contains("url: http://audiojungle.net/user/example-composer-a", printed);
        Assert.Contains("url: http://audiojungle.net/user/example-composer-b", printed);
        // The no-ads good is given before tapping other games, since the store tests show that
        // button only once ads are removed.
        Soomla.Store.StoreInventory.GiveItem(CosmosAssets.NO_ADS_LTVG.ItemId, 1);
        Assert.Contains("url: http://games.example", game.Do("tap othergames"));

        // Facebook tries the app link first, and the web page follows only after more than a
        // second: 0.9 s prints the app link alone, and 0.2 s more prints the web page.
        printed = game.Do("tap menu", "tap facebook", "wait 0.9");
        Assert.Equal("url: fb://profile/0000000000000000", printed.Trim());
        Assert.Contains("url: https://www.facebook.com/", game.Do("wait 0.2"));
        // Sending the game to the background right after the Twitter tap keeps the web fallback
        // from opening, so only the app link is printed.
        printed = game.Do("tap twitter", "background", "wait 1.2");
        Assert.Equal("url: twitter://user?screen_name=example_dev", printed.Trim());

        printed = game.Do("tap email");
        Assert.Contains("url: mailto:", printed);
        // The mail link carries a URL-encoded body, with %0A for each newline and %3A for each
        // colon, around the device model, operating system and version.
        Assert.Contains("%0ADevice%3A" + SystemInfo.deviceModel + "%0AOS%3A" + SystemInfo.operatingSystem + "%0AVersion%3A1.2.3%0A", printed);
    }

    [Fact]
    public void LinksCheckTheAppThenOpenTheWebPageAndMailGoesThroughThePluginOnIOS()
    {
        using var game = Game.AtHome(IOS);
        string printed = game.Do("tap menu", "tap facebook", "tap twitter", "tap email");
        // On iOS each app link is checked first; when no installed app takes it, the web page
        // opens directly and no fb: link is printed.
        Assert.Contains("ios: check " + Defined.facebookIPhoneUrl + ": no installed app takes it\nurl: https://www.facebook.com/", printed);
        Assert.Contains("ios: check " + Defined.twitterIPhoneUrl + ": no installed app takes it\nurl: " + Defined.twitterWebUrl, printed);
        Assert.DoesNotContain("url: fb:", printed);
        // Mail on iOS goes through the mail plugin with an address and a quoted subject, and its
        // body separates lines with </br> instead of URL-encoded newlines.
        Assert.Matches("ios: mail to [^ ]+@[^ ]+, subject \"[^\"]+\"", printed);
        Assert.Contains("</br>Version:1.2.3</br>", printed);
    }

    [Fact]
    public void RecordingShowsTheIconHoldsBackTheInterstitialAndSharesWithItsMetadata()
    {
        using var game = Game.AtHome();
        GameManager.Instance.HighScore = 50;
        // While recording, the rec icon is shown, and a game over must not show the interstitial
        // even after four seconds.
        Assert.Contains("recorder: recording started", game.Do("tap menu", "tap record"));
        Assert.Contains("rec", game.Shown.Split(", "));
        Assert.DoesNotContain("ads: interstitial android-interstitial shown", game.GameOver(12, wait: 4));
        // Tapping the rec icon attaches score and day as metadata before the recording stops, then
        // opens the share modal, hides the icon and turns the menu toggle off.
        string printed = game.Do("tap rec");
        Assert.Contains("recorder: metadata score = 12\nrecorder: metadata day = 1\nrecorder: recording stopped\nrecorder: sharing modal shown", printed);
        Assert.DoesNotContain("rec", game.Shown.Split(", "));
        Assert.False(Game.Find("record").GetComponent<Toggle>().isOn);
        // With recording stopped, the next game over shows the interstitial again.
        Assert.Contains("ads: interstitial android-interstitial shown", game.GameOver(13, wait: 4));

        // Stopping through the menu toggle instead of the icon also shares and hides the icon.
        game.Do("tap home", "wait 1", "tap menu", "tap record");
        Assert.Contains("recorder: recording stopped\nrecorder: sharing modal shown", game.Do("tap record"));
        Assert.DoesNotContain("rec", game.Shown.Split(", "));
    }

    [Fact]
    public void AndroidSignsInAtStartAndIgnoresARepeatedSignIn()
    {
        // A plain Game is used instead of AtHome so that the start-up sign-in output falls inside
        // the two-second wait.
        using var game = new Game();
        Assert.Contains("social: signed in to Google Play Games\nlog: You've successfully signed in", game.Do("wait 2"));
        ISocialPlatform platform = Social.Active;
        // Printed runs the action and returns what it printed; a second Authenticate is only
        // logged and leaves the same social platform instance active.
        Assert.Contains("log: Ignoring repeated call to Authenticate().", game.Printed(GooglePlayManager.Instance.Authenticate));
        Assert.Same(platform, Social.Active);
    }

    [Fact]
    public void LeaderboardAndAchievementsShowSigningInFirstWhenSignedOut()
    {
        using var game = Game.AtHome();
        // Activate is called before each tap so the player starts signed out, as the test name
        // requires; the tap then signs in before showing the screen.
        PlayGamesPlatform.Activate();
        Assert.Contains("social: signed in to Google Play Games\nsocial: leaderboard", game.Do("tap leaderboard"));
        game.GameOver(0);
        PlayGamesPlatform.Activate();
        string printed = game.Do("tap achievements");
        Assert.Contains("social: signed in to Google Play Games\nsocial: achievements shown: none yet", printed);
        // Once signed in, the leaderboard opens without another sign-in.
        Assert.Contains("social: leaderboard", printed = game.Do("tap leaderboard"));
        Assert.DoesNotContain("signed in", printed);
    }

    [Fact]
    public void GameOverPostsTheScoreAndAchievementsToGooglePlayGames()
    {
        using var game = Game.AtHome();
        string first = game.GameOver(200, 1);
        // Score lines get only "social: ", and the others also get the achievement prefix, so
        // "SCORE_1 at 100%" is looked for as "social: achievement GPGS_ACHIEVEMENT_ID_SCORE_1 at
        // 100%".
        foreach (string line in new[] { "score 200 to GPGS_LEADERBOARD_ID", "SCORE_1 at 100%", "SCORE_2 at 100%",
            "PLAYCOUNT_1 incremented by 1 to 1", "PLAY_DAYS_1 incremented by 1 to 1", "PLAY_DAYS_2 incremented by 1 to 1" })
            Assert.Contains("social: " + (line.StartsWith("score") ? "" : "achievement GPGS_ACHIEVEMENT_ID_") + line, first);
        // A score of 200 reaches the first two score tiers but not the third.
        Assert.DoesNotContain("SCORE_3", first);
        Assert.DoesNotContain("CgkInbzW_sYeEAIQBg", first);
        // The second game over moves the play count to 2.
        string second = game.GameOver(200);
        Assert.Contains("PLAYCOUNT_2 incremented by 1 to 2", second);
        Assert.Contains("social: achievement CgkInbzW_sYeEAIQBg at 100%", second);
    }

    [Fact]
    public void GameOverReachesGameCenterAndItsScreensOnIOS()
    {
        using var game = Game.AtHome(IOS);
        string printed = game.GameOver(99, 1);
        // Game Center gets the score together with the best score so far; the second play-count
        // tier moves 10% per game.
        Assert.Contains("gamecenter: score 99 to " + GameIds.ID_GameCenter.LeaderboardId + " (best 99)", printed);
        Assert.Contains("gamecenter: achievement " + GameIds.ID_GameCenter.ForSpecificScore[1] + " at 100%", printed);
        Assert.Contains("gamecenter: achievement " + GameIds.ID_GameCenter.IncPlayTimeCount[1] + " at 10%", printed);
        Assert.DoesNotContain(GameIds.ID_GameCenter.ForScore[0], printed);
        // One play day gives the first play-days achievement 100/365 percent, compared to four
        // decimal places.
        Assert.Equal(100f / 365, GameCenterManager.GetAchievementProgress(GameIds.ID_GameCenter.IncPlayDays[0]), 4);
        Assert.Contains("gamecenter: achievement " + GameIds.ID_GameCenter.DejaVu + " at 100%", game.GameOver(99));
        Assert.Equal("gamecenter: achievements shown\ngamecenter: leaderboard shown", game.Do("tap achievements", "tap leaderboard").Trim());
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(57, false)]
    public void GameCenterGetsTheSavedHighScoreWhenItHoldsLess(long held, bool reported)
    {
        var game = Game.AtHome(IOS);
        // The high score is saved before the restart, so the next start compares 57 with the score
        // Game Center holds.
        CachedDataManager.Instance.SaveHighScore(57);
        game = game.Restart();
        using (game)
        {
            // Any held score is reported before the wait, so the load during start-up sees it.
            if (held > 0)
                GameCenterManager.ReportScore(held, GameIds.ID_GameCenter.LeaderboardId);
            string printed = game.Do("wait 1");
            Assert.Contains("gamecenter: player score on " + GameIds.ID_GameCenter.LeaderboardId + " loaded: " + held, printed);
            // With 0 held, the saved 57 is higher and is reported; with 57 held, it is not higher
            // and no report is made.
            Assert.Equal(reported, printed.Contains("gamecenter: score 57 to " + GameIds.ID_GameCenter.LeaderboardId));
        }
    }

    [Fact]
    public void NotificationsStartWithAlertsOffAndTheVersionTag()
    {
        using var game = new Game();
        // The version tag is the number built from version 1.2.3.
        Assert.Contains("push: init app YOUR_ONESIGNAL_APP_ID, project YOUR_GOOGLE_PROJECT_NUMBER\npush: in-app alerts off\npush: tag version = 10203", game.Do("wait 1"));
    }

    [Fact]
    public void VersionNumberTakesAMissingBuildPartAsMinusOne()
    {
        using var game = new Game();
        // 10203 for 1.2.3 and 10199 for 1.2 both fit 10000 per major part, 100 per minor part and
        // the build part added, taken as -1 when missing: 10000 + 200 - 1.
        Application.version = "1.2";
        Assert.Equal(10199, NotificationManager.GetVersionNumber());
    }

    [Fact]
    public void AnalyticsStartsAtLaunchAndReportsEachResult()
    {
        using var game = Game.AtHome();
        // Output holds everything printed since launch, so the session start and first screen are
        // found without running a step.
        Assert.Contains("analytics: session started\nanalytics: screen main", game.Output);
        string printed = game.GameOver(7);
        // Each game over sends three result events: the score, a count of 1 for the stage played,
        // and the score again under the equipped skin.
        Assert.Contains("analytics: event result/score/point = 7\nanalytics: event result/stage/" + GameManager.Instance.LastStageName + " = 1\n" +
            "analytics: event result/shield/protector_base_001 = 7", printed);
    }

    [Fact]
    public void AnalyticsSessionStopsAtQuit()
    {
        // RunProcess returns the whole output of a run that ends by quitting, and the session stop
        // must be its last line.
        string output = Game.RunProcess(null, "wait 1", "quit", "screen");
        Assert.Contains("analytics: session started", output);
        Assert.EndsWith("analytics: session stopped", output.Trim());
    }

    [Fact]
    public void DebugLabelKeepsTheLastFiveMessages()
    {
        using var game = Game.AtHome();
        // The sign-in message is shown first; after six more messages only the last five remain,
        // so it and message 1 are both gone.
        Assert.Contains("debug \"You've successfully signed in\"", game.Shown);
        for (int i = 1; i <= 6; i++)
            UIDebugLabel.Instance.Log("message " + i);
        Assert.Contains("debug \"message 2\\nmessage 3\\nmessage 4\\nmessage 5\\nmessage 6\"", game.Shown);
    }

    [Fact]
    public void FrameRateLabelShowsTheFramesASecond()
    {
        using var game = Game.AtHome();
        // The label starts at 60 and needs the 1.5 s wait after battery mode is turned on before
        // it shows 30.
        Assert.Contains("fps \"60\"", game.Shown);
        game.Do("tap menu", "tap battery", "wait 1.5");
        Assert.Contains("fps \"30\"", game.Shown);
    }

    [Theory]
    [InlineData(SystemLanguage.Korean, "오른쪽, 그리고 왼쪽으로 밀어 방패를 돌리세요", "50점 달성")]
    [InlineData((SystemLanguage)2, "Swipe right, then left, to spin the shield", "Score 50")]
    // (SystemLanguage)2 stands for a language the scene has no text for.
    public void LabelsAndRewardRequirementsFollowTheSystemLanguageElseEnglish(SystemLanguage language, string tutorial, string requirement)
    {
        // A plain Game reaches the tutorial first; going home through pause then reaches the shop
        // and its reward requirement text.
        using var game = new Game(language: language);
        game.Do("wait 2");
        Assert.Contains("tutorial spin label \"" + tutorial + "\"", game.Shown);
        game.Do("tap pause", "tap home", "wait 1", "tap shop", "wait 1");
        Assert.Contains("requirement \"" + requirement + "\"", game.Shown);
    }

    [Fact]
    public void PlatformButtonsShowTheirPlatformsIcon()
    {
        using var game = Game.AtHome(IOS);
        // On iOS the home leaderboard button carries the Game Center icon.
        Assert.Equal("game center icon", Game.Find("home leaderboard").GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android)]
    [InlineData(RuntimePlatform.IPhonePlayer)]
    public void ScoreTiersAreReachedAtTheirThresholdNotBelow(RuntimePlatform platform)
    {
        using var game = Game.AtHome(platform);
        bool android = platform == RuntimePlatform.Android;
        string[] ids = android ? GameIds.ID_GPGS.ForScore : GameIds.ID_GameCenter.ForScore;
        int[] required = android ? GameIds.ID_GPGS.ScoreRequired : GameIds.ID_GameCenter.ScoreRequired;
        for (int tier = 0; tier < ids.Length; tier++)
            foreach (int score in new[] { required[tier] - 1, required[tier] })
            {
                // Below a threshold only the earlier tiers may unlock, and at the threshold this
                // tier joins them; because ids.Where keeps list order, the unlocked ids must form
                // a prefix of ids.
                string printed = game.Printed(() => SocialManager.Instance.UnlockAchievementScoreReach(score));
                // For tier 0, a score of required[0] - 1 unlocks nothing and required[0] unlocks
                // only ids[0].
                int reached = score == required[tier] ? tier + 1 : tier;
                Assert.Equal(ids.Take(reached), ids.Where(id => printed.Contains(id + " at 100%")));
            }
    }

    [Fact]
    public void GameCenterProgressAddsUpOverSeveralCalls()
    {
        using var game = Game.AtHome(IOS);
        // Three play-time calls give the second tier 30% (10 per call) and the third tier 3% (1
        // per call).
        for (int i = 0; i < 3; i++)
            SocialManager.Instance.IncreasePlayTimeCount();
        // Play days add up to 2 + 5 = 7; at 100 per day that is 700/365 for the first tier and
        // 700/1825 for the second.
        SocialManager.Instance.IncreaseTotalPlayDays(2);
        SocialManager.Instance.IncreaseTotalPlayDays(5);
        Assert.Equal(30f, GameCenterManager.GetAchievementProgress(GameIds.ID_GameCenter.IncPlayTimeCount[1]), 4);
        Assert.Equal(3f, GameCenterManager.GetAchievementProgress(GameIds.ID_GameCenter.IncPlayTimeCount[2]), 4);
        Assert.Equal(700f / 365, GameCenterManager.GetAchievementProgress(GameIds.ID_GameCenter.IncPlayDays[0]), 4);
        Assert.Equal(700f / 1825, GameCenterManager.GetAchievementProgress(GameIds.ID_GameCenter.IncPlayDays[1]), 4);
    }
}
