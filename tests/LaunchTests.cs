/*
 * Tests what the game does when it starts for the first time and when it starts again: the logo
 * and then the tutorial on an empty data folder, the home screen with its settings taken back from
 * PlayerPrefs, the layout of the `screen` command, and the high score that is stored encrypted.
 * Most tests save prefs in the running game and then call Restart on the same data folder, so the
 * next start has to read them back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstStartShowsTheLogoThenTheTutorialCountedAsDone()
    {
        using var game = new Game();
        // On the first start the logo is still up at 1.5 s and the tutorial has replaced it by 1.7
        // s. The tutorial-done flag is already saved as soon as the tutorial opens.
        Assert.StartsWith("phase LOGO", game.State);
        game.Do("wait 1.5");
        Assert.StartsWith("phase LOGO", game.State);
        Assert.Contains("logo", game.Shown);
        game.Do("wait 0.2");
        Assert.StartsWith("phase TUTORIAL state TUTORIAL", game.State);
        Assert.Contains("tutorial spin label \"Swipe right, then left, to spin the shield\"", game.Shown);
        Assert.Contains("\"cosmos-game-tutorial-done\":1", game.Prefs);
    }

    [Fact]
    public void NextStartOpensHomeWithTheSavedSettingsAndBestScore()
    {
        // This is a plain variable and not a using declaration because Restart ends this game and
        // returns a new one. Only the last game is disposed, which also deletes the data folder.
        var game = new Game();
        game.Do("wait 2");
        CachedDataManager.Instance.SaveHighScore(57);
        PlayerPrefs.SetInt(CachedDataManager.PlayerPrefsKey_ConservingBatteryMode, 1);
        PlayerPrefs.SetInt(CachedDataManager.PlayerPrefsKey_MusicOn, 0);
        PlayerPrefs.Save();
        game = game.Restart();
        game.Do("wait 3");
        using (game)
        {
            Assert.Equal("phase HOME state IDLE stage 0 score 0 best 57 stars 0 core 0", game.State);
            string shown = game.Shown;
            foreach (string button in new[] { "play", "title", "currency \"0\"", "no ads", "shop", "menu", "home leaderboard" })
                Assert.Contains(button, shown);
            Assert.DoesNotContain("other games", shown);
            // The toggles show what was saved: battery saving on, music off, and sound left at its
            // default of on.
            Assert.True(Game.Find("battery").GetComponent<Toggle>().isOn);
            Assert.False(Game.Find("music").GetComponent<Toggle>().isOn);
            Assert.True(Game.Find("sound").GetComponent<Toggle>().isOn);
            // A battery-saving setting of 1 gives a frame rate of 30.
            Assert.Equal(30, Application.targetFrameRate);
            // The best score of 57 is saved, but the digits never appear in the prefs file because
            // the score is stored encrypted.
            Assert.DoesNotContain("57", game.Prefs);
        }
    }

    [Fact]
    public void ScreenShowsTheStateAndEveryActiveObjectWithItsText()
    {
        using var game = Game.AtHome();
        game.Do("tap menu");
        string[] lines = game.Do("screen").Trim().Split('\n');
        // `screen` prints exactly two lines. The first is the state line. The second is a
        // comma-separated "shown:" list in scene order, with texts in quotes and toggles given as
        // on or off.
        Assert.Equal(2, lines.Length);
        Assert.Equal("phase HOME state IDLE stage 0 score 0 best 0 stars 0 core 0", lines[0].Trim());
        Assert.StartsWith("shown: play, title, title image, title text \"COSMOS\", currency \"0\"", lines[1]);
        Assert.Contains("menu panel, battery off, music on, sound on, record off, credits button", lines[1]);
    }

    [Fact]
    public void SavedHighScoreRoundTripsThroughItsEncryption()
    {
        var game = Game.AtHome();
        CachedDataManager.Instance.SaveHighScore(1234);
        string saved = PlayerPrefs.GetString(CachedDataManager.PlayerPrefsKey_Score, "");
        Assert.NotEqual("1234", saved);
        game = game.Restart();
        using (game)
            Assert.Equal(1234, GameManager.Instance.HighScore);
    }

    [Fact]
    public void SavedHighScoreThatDoesNotDecryptReadsAsZero()
    {
        var game = Game.AtHome();
        CachedDataManager.Instance.SaveHighScore(99);
        // A value that is not Base64 cannot be decrypted. The next start reads the best score as
        // 0, and Dispose confirms that no exception was printed.
        PlayerPrefs.SetString(CachedDataManager.PlayerPrefsKey_Score, "not base64!");
        PlayerPrefs.Save();
        game = game.Restart();
        using (game)
            Assert.Equal(0, GameManager.Instance.HighScore);
    }
}
