/*
 * Exercises the protector skin shop built on the Soomla store inventory. It covers the starting
 * gifts, the shop list, star purchases confirmed by a second tap, equipping, reward skins given at
 * game over, new-item marks, the no-ads and restore market flows, and the animated star counter.
 * Tests act through Game.Do steps such as "tap item N", where N follows the shop's current order.
 * They check inventory balances, the shield's child objects and named parts of each shop entry.
 * Some tests change the inventory directly through StoreInventory and then restart to check what
 * is read back.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Item ids of the skins, the star currency and the no-ads product used below.
    /// </summary>
    const string Base = CosmosAssets.PROTECTOR_BASE_001_ITEM_ID;
    const string Block = CosmosAssets.PROTECTOR_BLOCK_001_ITEM_ID;
    const string Dragon = CosmosAssets.PROTECTOR_DRAGON_001_ITEM_ID;
    const string Ghost1 = CosmosAssets.PROTECTOR_GHOST_001_ITEM_ID;
    const string Ghost2 = CosmosAssets.PROTECTOR_GHOST_002_ITEM_ID;
    const string Star = CosmosAssets.STAR_CURRENCY_ITEM_ID;
    const string NoAds = CosmosAssets.NO_ADS_LIFETIME_PRODUCT_ID;

    /// <summary>
    /// Inventory balance of an item; the tests expect 0 for an item not owned.
    /// </summary>
    static int Balance(string itemId) => StoreInventory.GetItemBalance(itemId);

    /// <summary>
    /// Uses activeInHierarchy, so an object under a closed panel counts as hidden even if it is
    /// active itself.
    /// </summary>
    static bool Shows(string name) => Game.Find(name).activeInHierarchy;

    static string Text(string name) => Game.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Saved ids of skins marked new, joined with ':'; an empty string when the key is missing.
    /// </summary>
    static string NewIcons => PlayerPrefs.GetString(CachedDataManager.PlayerPrefsKey_ShopNewIcon, "");

    /// <summary>
    /// The shop's list container, with one child per entry.
    /// </summary>
    static Transform Display => Game.Find("shop display").transform;

    /// <summary>The shop entries' item ids, in the shop's order.</summary>
    static List<string> Entries() => Enumerable.Range(0, Display.childCount)
        .Select(i => ProtectorItemManager.Instance.items.First(d => d.linkedUI == Display.GetChild(i).GetComponent<UIProtectorItem>()).ItemId)
        .ToList();

    /// <summary>The 1-based number `tap item N` takes for the skin.</summary>
    static int Entry(string itemId) => Entries().IndexOf(itemId) + 1;

    /// <summary>
    /// Finds a named object anywhere in a skin's entry; First throws if the entry has no such part,
    /// and an id not in the shop gives Entry 0 and so child -1.
    /// </summary>
    static GameObject Part(string itemId, string name) =>
        Engine.Subtree(Display.GetChild(Entry(itemId) - 1).gameObject).First(go => go.name == name);

    static string[] Shield()
    {
        // The shield's child names; an equipped skin shows as two "(Clone)" halves.
        Transform protector = Game.Find("protector").transform;
        return Enumerable.Range(0, protector.childCount).Select(i => protector.GetChild(i).name).ToArray();
    }

    /// <summary>
    /// Entry is looked up on each tap, so it follows the shop's order at that moment.
    /// </summary>
    static string TapItem(Game game, string itemId) => game.Do($"tap item {Entry(itemId)}");

    /// <summary>
    /// A purchase takes two taps: the first shows the buy button and the second confirms.
    /// </summary>
    static string Buy(Game game, string itemId) => TapItem(game, itemId) + TapItem(game, itemId);

    [Fact]
    public void StoreStartGivesTheBaseSkinThenPutsTheSavedSkinOnTheShield()
    {
        // A first start owns Base and equips it, also owns Dragon, and has zero stars.
        var game = Game.AtHome();
        Assert.Equal(1, Balance(Base));
        Assert.True(StoreInventory.IsVirtualGoodEquipped(Base));
        Assert.Equal(new[] { Base + "(Clone)", Base + "(Clone)" }, Shield());
        Assert.Equal(1, Balance(Dragon));
        Assert.Contains("currency \"0\"", game.Shown);
        // These inventory changes are saved, and the restarted game must read them back.
        const string swift = CosmosAssets.PROTECTOR_SWIFT_001_ITEM_ID;
        StoreInventory.GiveItem(swift, 1);
        StoreInventory.EquipVirtualGood(swift);
        StoreInventory.GiveItem(Star, 120);
        game = game.Restart();
        game.Do("wait 3");
        using (game)
        {
            Assert.Equal(new[] { swift + "(Clone)", swift + "(Clone)" }, Shield());
            Assert.Equal(360f, GameManager.Instance.Protector.Rotator.MaximumDPS);
            Assert.Contains("stars 120", game.State);
            Assert.Contains("currency \"120\"", game.Shown);
            // The version reward was not given again: it would be marked new a second time.
            Assert.Equal(Dragon + ":" + swift, NewIcons);
        }
    }

    [Fact]
    public void ShopListsOwnedSkinsFirstWithTheirPricesAndRequirementsAndCloses()
    {
        using var game = Game.AtHome();
        game.Do("tap menu", "tap shop", "wait 1");
        Assert.False(Shows("menu panel"));
        Assert.True(Shows("shop panel"));
        // Owned skins come first, then the rest of the category in its own order, which Except
        // keeps.
        var owned = new[] { Base, Dragon };
        Assert.Equal(owned.Concat(CosmosAssets.PROTECTOR_CATEGORY.GoodItemIds.Except(owned)), Entries());
        // The equipped entry shows its toggle on and no price; unowned Block shows a price of 10
        // and no toggle; reward skin Ghost1 shows its score requirement instead of a price.
        Assert.True(Part(Base, "equip").GetComponent<Toggle>().isOn);
        Assert.False(Part(Base, "star price").activeSelf);
        Assert.False(Part(Block, "equip").activeSelf);
        Assert.Equal("10", Part(Block, "star price").GetComponent<Text>().text);
        Assert.False(Part(Ghost1, "star price").activeSelf);
        Assert.Equal("Score 50", Part(Ghost1, "requirement").GetComponent<Text>().text);
        game.Do("tap shop");
        Assert.False(Shows("shop panel"));
        // Escape also closes the shop and leaves the game in the home phase.
        game.Do("tap shop", "key escape");
        Assert.False(Shows("shop panel"));
        Assert.StartsWith("phase HOME", game.State);
    }

    [Fact]
    public void BuyingAStarSkinTakesASecondTapWithinTwoSecondsAndEquipsIt()
    {
        using var game = Game.AtHome();
        // Debug key s gives 100 stars.
        game.Do("key s", "tap shop", "wait 1");
        // One tap swaps the price for the buy button; left alone for 2.1 s, the entry reverts and
        // nothing is bought.
        TapItem(game, Block);
        Assert.True(Part(Block, "buy").activeSelf);
        Assert.False(Part(Block, "star price").activeSelf);
        game.Do("wait 2.1");
        Assert.False(Part(Block, "buy").activeSelf);
        Assert.True(Part(Block, "star price").activeSelf);
        Assert.Equal(0, Balance(Block));

        // Two quick taps buy Block for 10 stars, leaving 100 - 10 = 90, and equip it in place of
        // Base.
        Assert.Contains("store: bought protector_block_001 for 10 currency_star", Buy(game, Block));
        Assert.Contains("stars 90", game.State);
        Assert.True(StoreInventory.IsVirtualGoodEquipped(Block));
        Assert.False(StoreInventory.IsVirtualGoodEquipped(Base));
        Assert.Equal(new[] { Block + "(Clone)", Block + "(Clone)" }, Shield());
        Assert.True(Part(Block, "equip").GetComponent<Toggle>().isOn);
        Assert.False(Part(Base, "equip").GetComponent<Toggle>().isOn);
    }

    [Theory]
    [InlineData(Block, "not enough", 0)]
    [InlineData(Ghost1, null, 100)]
    public void ShopTapThatCannotBuyPlaysTheErrorSoundAndBuysNothing(string itemId, string label, int stars)
    {
        using var game = Game.AtHome();
        // Block with 0 stars shows "not enough" for about two seconds; Ghost1 with 100 stars
        // cannot be bought at all and shows no label.
        StoreInventory.GiveItem(Star, stars);
        game.Do("tap shop", "wait 1");
        // No store line is printed, the error sound plays, and both balances stay as given.
        Assert.DoesNotContain("store:", Buy(game, itemId));
        Assert.True(Game.Sounding("click_error"));
        Assert.Equal(0, Balance(itemId));
        Assert.Equal(stars, Balance(Star));
        Assert.False(Part(itemId, "buy").activeSelf);
        if (label == null)
            return;
        Assert.True(Part(itemId, label).activeSelf);
        game.Do("wait 2.1");
        Assert.False(Part(itemId, label).activeSelf);
        Assert.True(Part(itemId, "star price").activeSelf);
    }

    [Fact]
    public void TappingAnOwnedSkinEquipsItAndTappingTheEquippedOneDoesNothing()
    {
        using var game = Game.AtHome();
        game.Do("tap shop", "wait 1");
        // Tapping an owned skin equips it at once, without a second tap.
        TapItem(game, Dragon);
        Assert.True(StoreInventory.IsVirtualGoodEquipped(Dragon));
        Assert.False(StoreInventory.IsVirtualGoodEquipped(Base));
        Assert.False(Part(Base, "equip").GetComponent<Toggle>().isOn);
        Assert.Equal(new[] { Dragon + "(Clone)", Dragon + "(Clone)" }, Shield());
        GameObject half = Game.Find(Dragon + "(Clone)");
        // After a second's wait the first tap's equip sound is over, so any equip sound now would
        // come from the repeat tap; finding the same shield object shows it was not rebuilt.
        game.Do("wait 1");
        TapItem(game, Dragon);
        Assert.False(Game.Sounding("equip"));
        Assert.Same(half, Game.Find(Dragon + "(Clone)"));
        Assert.True(StoreInventory.IsVirtualGoodEquipped(Dragon));
    }

    /// <summary>
    /// A score of 50 gives Ghost1 and 49 gives nothing; with Ghost1 equipped, 7 gives Ghost2 while
    /// 8 and 50 give nothing, since a skin already owned is not given again.
    /// </summary>
    [Theory]
    [InlineData(50, null, Ghost1)]
    [InlineData(49, null, null)]
    [InlineData(7, Ghost1, Ghost2)]
    [InlineData(7, null, null)]
    [InlineData(8, Ghost1, null)]
    [InlineData(50, Ghost1, null)]
    public void GameOverGivesTheRewardSkinsTheScoreEarnedAndNothingOwned(int score, string equipped, string given)
    {
        using var game = Game.AtHome();
        if (equipped != null)
        {
            StoreInventory.EquipVirtualGood(equipped);
            // Owned in the game's own record only, so that giving it again would reach the store.
            ProtectorItemManager.Instance.items.Find(d => d.ItemId == equipped).isPurchased = true;
        }
        var goods = new List<string>();
        // Every balance change during the game over is recorded, so the list must hold the one
        // reward or nothing.
        StoreEvents.OnGoodBalanceChanged += (good, balance, added) => goods.Add(good.ItemId);
        game.GameOver(score);
        Assert.StartsWith($"phase OVER state IDLE stage 1 score {score} ", game.State);
        Assert.Equal(given == null ? new string[0] : new[] { given }, goods);
    }

    [Fact]
    public void RewardSkinIsMarkedNewOnItsEntryAndButtonsUntilTheEntryIsTapped()
    {
        using var game = Game.AtHome();
        game.Do("tap shop", "wait 1");
        // Dragon starts marked new; tapping its entry clears that mark, so the shop icon later
        // reflects the reward only.
        TapItem(game, Dragon);
        game.Do("tap shop");
        Assert.False(Shows("shop new icon"));
        // A score of 50 gives Ghost1, which marks the home button, then the shop button, then its
        // entry; Block is not new and shows no mark.
        game.GameOver(50);
        Assert.True(Shows("home new icon"));
        game.Do("tap home", "wait 1");
        Assert.True(Shows("shop new icon"));
        game.Do("tap shop", "wait 0.1");
        Assert.True(Part(Ghost1, "new").activeSelf);
        Assert.False(Part(Block, "new").activeSelf);
        // Tapping the entry clears its mark, the shop icon and the saved list.
        TapItem(game, Ghost1);
        Assert.False(Part(Ghost1, "new").activeSelf);
        Assert.False(Shows("shop new icon"));
        Assert.Equal("", NewIcons);
    }

    [Fact]
    public void EachSkinGainedReportsTheOwnedCountToTheProtectorAchievements()
    {
        using var game = Game.AtHome();
        // Base, owned from the start, unlocks the first protector achievement at launch.
        Assert.Contains("social: achievement GPGS_ACHIEVEMENT_ID_PROTECTOR_1 at 100%", game.Output);
        game.Do("key s", "tap shop", "wait 1");
        // The first two bought skins do not reach the second protector tier, but the third does.
        string printed = Buy(game, Block) + Buy(game, CosmosAssets.PROTECTOR_SPIKY_001_ITEM_ID);
        Assert.DoesNotContain("PROTECTOR_2", printed);
        Assert.Contains("social: achievement GPGS_ACHIEVEMENT_ID_PROTECTOR_2 at 100%", Buy(game, CosmosAssets.PROTECTOR_CLOUD_001_ITEM_ID));
    }

    [Fact]
    public void NoAdsPurchaseThatTheMarketDoesNotPayOpensTheFailedPopup()
    {
        using var game = Game.AtHome();
        bool loading = false;
        // The handler runs when the market purchase starts and records whether the loading panel
        // was open at that moment.
        StoreEvents.OnMarketPurchaseStarted += _ => loading = UIManager.Instance.IsLoadingPanelOn();
        string printed = game.Do("tap noads");
        Assert.True(loading);
        // By default the market does not pay: the purchase is cancelled, the loading panel closes,
        // the failed popup opens and ads stay on.
        Assert.Contains("store: market purchase of " + NoAds + " for $1.99 started", printed);
        Assert.Contains("store: market purchase of " + NoAds + " cancelled: not paid", printed);
        Assert.False(Shows("loading"));
        Assert.True(Shows("purchase failed popup"));
        Assert.Equal(0, Balance(CosmosAssets.NO_ADS_LTVG.ItemId));
        Assert.False(AdmobManager.Instance.IsAdsRestricted);
        game.Do("tap ok", "wait 1");
        Assert.False(Shows("purchase failed popup"));
    }

    [Fact]
    public void NoAdsPurchaseThatTheMarketPaysRemovesTheAds()
    {
        using var game = Game.AtHome();
        // With MarketPays set, the purchase completes: no-ads is given, the banner is hidden, an
        // analytics event is sent, the no-ads button gives way to other games, and the success
        // popup opens.
        SoomlaStore.MarketPays = true;
        string printed = game.Do("tap noads");
        Assert.Contains("store: market purchase of " + NoAds + " paid", printed);
        Assert.True(AdmobManager.Instance.IsAdsRestricted);
        Assert.Contains("ads: banner android-banner hidden", printed);
        Assert.Contains("analytics: event purchase/no_ads/no_ads = 1", printed);
        Assert.False(Shows("no ads"));
        Assert.True(Shows("other games"));
        Assert.False(Shows("loading"));
        Assert.True(Shows("purchase succeeded popup"));
    }

    [Fact]
    public void RestoreShowsTheLoadingPanelThenTheRestoreFailedPopup()
    {
        using var game = Game.AtHome();
        bool loading = false;
        // Records whether the loading panel was open when restore started; with nothing bought,
        // restore ends in the failed popup.
        StoreEvents.OnRestoreTransactionsStarted += () => loading = UIManager.Instance.IsLoadingPanelOn();
        Assert.Contains("store: restore transactions finished: nothing was bought", game.Do("tap menu", "tap restore"));
        Assert.True(loading);
        Assert.False(Shows("loading"));
        Assert.True(Shows("restore failed popup"));
    }

    [Fact]
    public void DebugKeySGivesAHundredStarsAndTheCurrencyCountsUpToThem()
    {
        using var game = Game.AtHome();
        game.Do("key s");
        Assert.Contains("stars 100", game.State);
        // The counter counts up toward the new balance, so right after the key press it sits
        // between 1 and 99, and it reaches 100 within a second.
        Assert.InRange(int.Parse(Text("currency")), 1, 99);
        game.Do("wait 1");
        Assert.Equal("100", Text("currency"));
    }

    /// <summary>30 added over seven float steps falls short of 30 on the last step.</summary>
    [Theory]
    [InlineData(1)]
    [InlineData(30)]
    public void CurrencyFlashesAChangeOfOneAndCountsALargerOneInStepsToTheExactTotal(int added)
    {
        using var game = Game.AtHome();
        StoreInventory.GiveItem(Star, added);
        // The currency animation starts with the change itself.
        Animation beat = Game.Find("currency").GetComponent<Animation>();
        Assert.True(beat.isPlaying);
        var shown = new List<string> { Text("currency") };
        // Samples the label every 0.01 s for 60 steps, keeping only values that differ from the
        // last one kept.
        for (int frame = 0; frame < 60; frame++)
        {
            game.Do("wait 0.01");
            if (Text("currency") != shown[^1])
                shown.Add(Text("currency"));
        }
        // Both cases end on the exact total; a change of 1 shows the total at once with no further
        // values, while 30 passes through 5 to 8 distinct values that never decrease.
        Assert.Equal(added.ToString(), shown[^1]);
        if (added == 1)
            Assert.Single(shown);
        else
            Assert.InRange(shown.Count, 5, 8);
        Assert.Equal(shown.Select(int.Parse).OrderBy(n => n), shown.Select(int.Parse));
    }

    [Fact]
    public void NewIconListSurvivesARestartThroughItsJoinedForm()
    {
        var game = Game.AtHome();
        // A newly gained skin is appended to the saved list after Dragon, joined with ':'.
        StoreInventory.GiveItem(Block, 1);
        Assert.Equal(Dragon + ":" + Block, NewIcons);
        game = game.Restart();
        game.Do("wait 3", "tap shop", "wait 1");
        Assert.True(Part(Dragon, "new").activeSelf);
        Assert.True(Part(Block, "new").activeSelf);
        // Tapping Dragon removes only Dragon, and the next start reads the shortened list.
        TapItem(game, Dragon);
        Assert.Equal(Block, NewIcons);
        game = game.Restart();
        game.Do("wait 3");
        Assert.True(Shows("shop new icon"));
        Assert.True(ProtectorItemManager.Instance.IsNewItem(Block));
        Assert.False(ProtectorItemManager.Instance.IsNewItem(Dragon));
        game.Do("tap shop", "wait 1");
        // Clearing the last mark must leave a list that restores to no new items at all, not even
        // an empty id.
        TapItem(game, Block);
        game = game.Restart();
        using (game)
        {
            game.Do("wait 3");
            Assert.False(Shows("shop new icon"));
            Assert.False(ProtectorItemManager.Instance.IsNewItem(""));
        }
    }
}
