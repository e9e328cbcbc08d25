/*
 * Tests the result screen and the ads and rewards around it: the banner, the interstitial after a
 * game over and the cases that skip or cancel it, the rewarded video, the free gift and its timer,
 * the rating popup, and sharing a screenshot. Each test starts a game on the home screen and ends
 * a round through Game.GameOver, which taps play, clears the given number of stages, sets the
 * score and destroys the core. It then checks the printed ad, analytics and intent lines, and
 * where needed restarts on the same data folder to check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ResultScreenTests
{
    /// <summary>
    /// These are the exact log lines for the interstitial being shown and for the next one being
    /// loaded. Several tests below use them.
    /// </summary>
    const string Shown = "ads: interstitial android-interstitial shown, then closed";
    const string Loaded = "ads: interstitial android-interstitial loaded";

    static int Stars => StoreInventory.GetItemBalance(CosmosAssets.STAR_CURRENCY_ITEM_ID);

    [Fact]
    public void BannerShowsOneSecondAfterTheStoreStartsOnceTheTutorialIsDone()
    {
        // Restarting the AtHome game gives a start with the tutorial already done and a clock that
        // begins at zero. The banner is expected between 0.9 s and 1.1 s after that.
        using var game = Game.AtHome().Restart();
        Assert.DoesNotContain("ads: banner", game.Do("wait 0.9"));
        Assert.Contains("ads: banner android-banner loaded (game, arcade) and shown at Bottom", game.Do("wait 0.2"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BannerNeverShowsDuringTheTutorial(bool tutorialFromMenu)
    {
        // One case is the tutorial on a first start. The other is the tutorial opened from the
        // menu on iPhone after a restart.
        using var game = tutorialFromMenu ? Game.AtHome(RuntimePlatform.IPhonePlayer).Restart() : new Game();
        if (tutorialFromMenu)
            game.Do("wait 0.6", "tap menu", "tap tutorial");
        Assert.DoesNotContain("ads: banner", game.Do("wait 3"));
        Assert.StartsWith("phase TUTORIAL", game.State);
    }

    [Fact]
    public void BannerHidesWhenNoAdsIsBoughtAndStaysOffOnTheNextStart()
    {
        var game = Game.AtHome();
        // With MarketPays set, tapping noads hides the banner at once. After the restart the
        // banner stays off and ads stay restricted.
        SoomlaStore.MarketPays = true;
        Assert.Contains("ads: banner android-banner hidden", game.Do("tap noads", "wait 0.5"));
        game = game.Restart();
        using (game)
        {
            Assert.DoesNotContain("ads: banner", game.Do("wait 3"));
            Assert.True(AdmobManager.Instance.IsAdsRestricted);
        }
    }

    [Theory]
    [InlineData(5, 1, 2.5)]
    [InlineData(0, 1, 4.5)]
    [InlineData(5, 2, 4.5)]
    public void InterstitialShowsAfterAGameOverLaterForEachAchievementThenTheNextIsReserved(int score, int rounds, double delay)
    {
        using var game = Game.AtHome();
        // A best score of 1000 keeps each round from being a record. The record case is covered by
        // the next test.
        GameManager.Instance.HighScore = 1000;
        for (int i = 1; i < rounds; i++)
            game.GameOver(score);
        // The rounds wait delay + 1.2 s after the core is destroyed with no ad, then 0.3 s more in
        // which the ad is shown and the next one loaded. For (5, 1, 2.5) the ad comes between 3.7
        // s and 4.0 s. A zero score, or a second round, moves it to between 5.7 s and 6.0 s.
        Assert.DoesNotContain(Shown, game.GameOver(score, wait: delay + 1.2));
        string printed = game.Do("wait 0.3");
        Assert.Contains(Shown + "\n" + Loaded, printed);
    }

    [Theory]
    [InlineData("", 0, 5, "")]
    [InlineData("tap menu,tap record", 1000, 5, "")]
    [InlineData("", 1000, 61, "")]
    [InlineData("", 1000, 5, "tap achievements")]
    [InlineData("", 1000, 5, "tap leaderboard")]
    [InlineData("", 1000, 5, "tap share")]
    [InlineData("", 1000, 5, "tap video")]
    [InlineData("", 1000, 5, "tap play,wait 0.2,key d")]
    public void InterstitialIsSkippedAfterARecordOrWhileRecordingAndCancelledByTheResultButtons(string before, int best, int score, string after)
    {
        using var game = Game.AtHome();
        GameManager.Instance.HighScore = best;
        // Each case is a comma-separated command list, and an empty string runs nothing. The
        // second case turns recording on from the menu, and the first is a new record because 5
        // beats a best of 0.
        game.Do(before.Split(',', StringSplitOptions.RemoveEmptyEntries));
        game.GameOver(score, 1);
        game.Do(after.Split(',', StringSplitOptions.RemoveEmptyEntries));
        // GameOver waits 3 s and this waits 2 s more, which is past the 3.7 s to 4.0 s at which
        // the one-round ad appears in the previous test.
        Assert.DoesNotContain("interstitial", game.Do("wait 2"));
    }

    [Theory]
    [InlineData(true, "analytics: event ads/banner/admob = 1")]
    [InlineData(false, "analytics: event ads/interstitial/admob = 1")]
    public void AdClicksAreReportedToAnalytics(bool banner, string report)
    {
        using var game = Game.AtHome();
        string printed = game.Printed(() =>
        {
            if (banner)
                ((BannerView)Game.Field(AdmobManager.Instance, "bannerView")).Click();
            else
                ((InterstitialAd)Game.Field(AdmobManager.Instance, "interstitial")).Click();
        });
        Assert.Equal(report, printed.Trim());
    }

    [Fact]
    public void VideoTriplesTheRewardAsStarsAndItsBandDoesNotComeBack()
    {
        using var game = Game.AtHome();
        // Clearing two stages earns 2 stars, and the video triples the reward to 6.
        game.GameOver(0, 2);
        Assert.Equal(2, Stars);
        Assert.Contains("video band", game.Shown);
        var scattering = (RectTransform)Game.Find("scattering stars").transform;
        scattering.anchoredPosition = new Vector2(1000f, 1000f); // the stars scatter around the effect wherever it stands
        string printed = game.Do("tap video");
        Assert.Contains("ads: video rewardedVideoZone shown and watched to its end", printed);
        Assert.Contains("analytics: event ads/video/unityads = 3", printed);
        Assert.Equal(6, Stars);
        Assert.Equal(6, GameManager.Instance.Reward);
        string shown = game.Shown;
        Assert.Contains("reward amount \"6\"", shown);
        Assert.Contains("scattering stars", shown);
        Assert.DoesNotContain("video band", shown);
        game.Do("tap share", "wait 0.5");
        Assert.DoesNotContain("video band", game.Shown);
        // The eight star children are placed relative to the moved effect, so each lies within 400
        // units of its origin and does not stay near the old place.
        Assert.All(Enumerable.Range(0, 8), i => Assert.InRange(((Vector3)((RectTransform)scattering.GetChild(i)).anchoredPosition).magnitude, 0f, 400f));
    }

    [Fact]
    public void VideoIsNotOfferedWithoutAReward()
    {
        using var game = Game.AtHome();
        game.GameOver(0);
        Assert.Contains("reward amount \"0\"", game.Shown);
        Assert.Contains("tap video: not on screen", game.Do("tap video"));
    }

    [Fact]
    public void FreeGiftGivesStarsAndItsSavedTimeReadsBackWholeOnTheNextStart()
    {
        var game = Game.AtHome();
        game.GameOver(0);
        Assert.Contains("gift now \"Open your gift!\", gift icon", game.Shown);
        string printed = game.Do("tap gift", "wait 4");
        int gift = int.Parse(Regex.Match(printed, @"analytics: event reward/star/freegift = (\d+)").Groups[1].Value);
        // The gift is between 15 and 29 stars, and all of it goes to the balance, which was empty.
        Assert.InRange(gift, 15, 29);
        Assert.Equal(gift, Stars);
        string shown = game.Shown;
        Assert.Contains("gift time label \"Next gift in\", gift timer \"03:00\", gift result \"" + gift + "\"", shown);
        Assert.DoesNotContain("gift now", shown);
        DateTime saved = CachedDataManager.LastFreeGiftReceivedTime;
        Assert.InRange(DateTime.Now - saved, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        game = game.Restart();
        using (game)
        {
            // The saved gift time comes back truncated to whole seconds. For example, 12:00:00.7
            // reads back as 12:00:00, because the fraction of a second is subtracted from the
            // in-memory time.
            Assert.Equal(saved.AddTicks(-(saved.Ticks % TimeSpan.TicksPerSecond)), CachedDataManager.LastFreeGiftReceivedTime);
            game.Do("wait 3");
            game.GameOver(0);
            // After the restart the 3-hour wait from that gift still holds, so no gift can be
            // tapped.
            Assert.Contains("gift timer \"03:00\"", game.Shown);
            Assert.Contains("tap gift: not on screen", game.Do("tap gift"));
        }
    }

    [Theory]
    [InlineData(179.9, "gift timer \"00:01\"")]
    [InlineData(180.1, "gift now \"Open your gift!\"")]
    public void GiftTimerShowsTheHoursAndMinutesLeft(double minutesPassed, string expected)
    {
        using var game = Game.AtHome();
        // 179.9 minutes leaves 0.1 minutes of the 180, and the timer shows that as "00:01". At
        // 180.1 minutes the gift is open again, and the time label disappears.
        CachedDataManager.LastFreeGiftReceivedTime = DateTime.Now.AddMinutes(-minutesPassed);
        game.GameOver(0);
        string shown = game.Shown;
        Assert.Contains(expected, shown);
        Assert.Equal(expected.StartsWith("gift now"), !shown.Contains("gift time label"));
    }

    [Theory]
    [InlineData("ratenow", true)]
    [InlineData("nothanks", false)]
    public void RatingPopupOpensTwoSecondsAfterAGameOverAboveSixtyUntilAnswered(string answer, bool opensStore)
    {
        var game = Game.AtHome();
        game.GameOver(61, wait: 0);
        // The round waits 0 s, so nothing has opened by 3.2 s after the core is destroyed. The
        // popup is there by 3.5 s.
        Assert.DoesNotContain("rating popup", game.Do("wait 3.2", "screen"));
        Assert.Contains("rating popup", game.Do("wait 0.3", "screen"));
        string printed = game.Do("tap " + answer, "wait 0.5");
        Assert.Equal(opensStore, printed.Contains("url: https://play.google.com/store/apps/details?id="));
        Assert.DoesNotContain("rating popup", game.Shown);
        // Either answer saves the suggestion flag, which keeps the popup closed even for a score
        // of 61 on the next start.
        Assert.Contains("\"cosmos-game-rating-suggestion\":1", game.Prefs);
        game = game.Restart();
        using (game)
        {
            game.Do("wait 3");
            game.GameOver(61, wait: 4);
            Assert.DoesNotContain("rating popup", game.Shown);
        }
    }

    [Fact]
    public void RatingPopupOpensOnlyAboveSixtyAndOnceARun()
    {
        using var game = Game.AtHome();
        // A score of 60 does not open it, while 61 does. Once it has been answered, 62 in the same
        // start does not open it again.
        game.GameOver(60, wait: 4);
        Assert.DoesNotContain("rating popup", game.Shown);
        game.GameOver(61, wait: 4);
        Assert.Contains("rating popup", game.Shown);
        game.Do("tap nothanks", "wait 0.5");
        game.GameOver(62, wait: 4);
        Assert.DoesNotContain("rating popup", game.Shown);
    }

    [Fact]
    public void ShareCapturesTheScreenWithTheWatermarkAndSendsTheScoreWithTheAdsHidden()
    {
        using var game = Game.AtHome();
        game.GameOver(42, 1);
        // One stage and a score of 42 give a reward of 1 star, so the video band is on screen
        // before sharing.
        Assert.Contains("share, reward, reward amount \"1\", video band", game.Shown);
        string during = null;
        string printed = game.Printed(() =>
        {
            // The share button's own action, so the screen can be read before the capture at the end of the frame.
            UIManager.Instance.SharingScreenshot();
            during = game.Shown;
            game.Do("wait 0.1");
        });
        Assert.Contains("watermark \"COSMOS\"", during);
        Assert.DoesNotContain("video band", during);
        int hidden = printed.IndexOf("ads: banner android-banner hidden");
        int text = printed.IndexOf("EXTRA_TEXT\", \"I scored 42 in");
        int stream = printed.IndexOf("EXTRA_STREAM\", android.net.Uri.fromFile())");
        int sent = printed.IndexOf("startActivity(android.content.Intent)");
        int shown = printed.IndexOf("ads: banner android-banner shown at Bottom");
        // The order matters: the banner is hidden, then the text and the image are added to the
        // intent, the activity is started, and only after that is the banner shown again.
        Assert.True(hidden >= 0 && hidden < text && text < stream && stream < sent && sent < shown, printed);
        byte[] png = File.ReadAllBytes(Path.Combine(game.DataPath, "share.png"));
        // The file starts with the standard PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
        string after = game.Shown;
        Assert.Contains("video band", after);
        Assert.DoesNotContain("watermark", after);
    }

    [Fact]
    public void ShareWhoseJavaCallsFailOnIOSStillBringsBackTheAdsAndHidesTheWatermark()
    {
        var game = Game.AtHome(RuntimePlatform.IPhonePlayer);
        game.GameOver(42, 1);
        string printed = game.Do("tap share", "wait 0.1");
        // On iPhone the Android intent calls throw. Even so, the banner is hidden and shown again,
        // and the screen returns to normal.
        Assert.Contains("error: InvalidOperationException: no Java VM on IPhonePlayer", printed);
        Assert.Contains("ads: banner ios-banner hidden\nads: banner ios-banner shown at Bottom", printed);
        Assert.Contains("video band", game.Shown);
        Assert.DoesNotContain("watermark", game.Shown);
        Assert.ThrowsAny<Exception>(game.Dispose); // the failed call stays in the log
    }

    [Fact]
    public void AdmobKeepsOneInterstitialAndReservesNoneWhileAdsAreRestricted()
    {
        using var game = Game.AtHome();
        // Exactly one interstitial is loaded at start, and reserving again while one is held
        // prints nothing.
        Assert.Single(Regex.Matches(game.Output, Loaded));
        Assert.DoesNotContain("interstitial", game.Printed(AdmobManager.Instance.ReserveInterstitialAd));
        GameManager.Instance.HighScore = 1000;
        game.GameOver(5);
        // Ads are restricted only after the round, back on the home screen. The interstitial that
        // was already loaded still shows, but no new one is loaded.
        game.Do("tap home", "wait 0.6");
        SoomlaStore.MarketPays = true;
        game.Do("tap noads");
        Assert.True(AdmobManager.Instance.IsAdsRestricted);
        string printed = game.Do("wait 2");
        Assert.Contains(Shown, printed);
        Assert.DoesNotContain(Loaded, printed);
    }
}
