// Stand-in for the Soomla store plug-in: the game's currencies, goods and categories, balances and
// equipped goods kept in PlayerPrefs under the store's own keys, purchases with stars, and a market
// (billing) side that answers unpaid. Only a test's own call may make the market answer paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SoomlaApp
{
    /// <summary>The store's saved state: one PlayerPrefs key per balance and per equipped good.</summary>
    internal static class StoreStorage
    {
        internal static int Balance(string itemId) => PlayerPrefs.GetInt("soomla.balance." + itemId, 0);

        internal static void SetBalance(string itemId, int balance) => Write("soomla.balance." + itemId, balance);

        internal static bool Equipped(string itemId) => PlayerPrefs.GetInt("soomla.equipped." + itemId, 0) == 1;

        internal static void SetEquipped(string itemId, bool equipped) => Write("soomla.equipped." + itemId, equipped ? 1 : 0);

        static void Write(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
    }
}

namespace Soomla.Store
{
    using SoomlaApp;

    public abstract class VirtualItem
    {
        public readonly string ItemId;

        /// <summary>
        /// The name and description are dropped and only ItemId is kept, whereas Soomla's
        /// VirtualItem also holds a Name and a Description.
        /// </summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public readonly PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>A good bought once and owned for good: its balance is 0 or 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class EquippableVG : LifetimeVG
    {
        public enum EquippingModel { CATEGORY }

        /// <summary>
        /// The equipping model is ignored, and EquipVirtualGood always applies the category rule;
        /// Soomla also has LOCAL and GLOBAL models.
        /// </summary>
        public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public sealed class VirtualCurrencyPack : PurchasableVirtualItem
    {
        /// <summary>
        /// This pack has only a private constructor and holds no amount or currency, so no pack can
        /// exist; Soomla's pack is built from a currency amount and the currency's item id.
        /// </summary>
        VirtualCurrencyPack() : base(null, null, null, null) { }
    }

    public class VirtualCategory
    {
        public readonly string Name;
        public readonly List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class PurchaseType { }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public readonly string TargetItemId;
        public readonly int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public readonly MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    public class MarketItem
    {
        public readonly string ProductId;
        public readonly double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        /// <summary>The price text, from the price itself.</summary>
        public string MarketPriceAndCurrency => "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        /// <summary>The stand-in store meets no unexpected error, so this never fires.</summary>
        public static event Action<string> OnUnexpectedErrorInStore { add { } remove { } }

        internal static void Reset()
        {
            OnSoomlaStoreInitialized = null;
            OnGoodBalanceChanged = null;
            OnCurrencyBalanceChanged = null;
            OnMarketPurchase = null;
            OnMarketPurchaseStarted = null;
            OnMarketPurchaseCancelled = null;
            OnRestoreTransactionsStarted = null;
            OnRestoreTransactionsFinished = null;
        }

        internal static void Initialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void GoodBalanceChanged(VirtualGood good, int balance, int added) => OnGoodBalanceChanged?.Invoke(good, balance, added);
        internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int added) => OnCurrencyBalanceChanged?.Invoke(currency, balance, added);
        /// <summary>
        /// The payload is always an empty string and the extra data an empty dictionary, whereas
        /// Soomla passes the purchase's own payload and extra data.
        /// </summary>
        internal static void MarketPurchase(PurchasableVirtualItem item) => OnMarketPurchase?.Invoke(item, string.Empty, new Dictionary<string, string>());
        internal static void MarketPurchaseStarted(PurchasableVirtualItem item) => OnMarketPurchaseStarted?.Invoke(item);
        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) => OnMarketPurchaseCancelled?.Invoke(item);
        internal static void RestoreTransactionsStarted() => OnRestoreTransactionsStarted?.Invoke();
        internal static void RestoreTransactionsFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);
    }

    public static class StoreInfo
    {
        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
        static readonly List<VirtualCategory> categories = new List<VirtualCategory>();

        internal static void SetStoreAssets(IStoreAssets assets)
        {
            items.Clear();
            categories.Clear();
            foreach (VirtualCurrency currency in assets.GetCurrencies())
                items[currency.ItemId] = currency;
            foreach (VirtualGood good in assets.GetGoods())
                items[good.ItemId] = good;
            // Currency packs from the assets are not read, so GetItemByItemId cannot find one,
            // whereas Soomla registers them with the other items.
            categories.AddRange(assets.GetCategories());
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            // An unknown id throws KeyNotFoundException here, whereas Soomla throws its own
            // VirtualItemNotFoundException.
            if (!items.TryGetValue(itemId, out VirtualItem item))
                throw new KeyNotFoundException("The store holds no item " + itemId);
            return item;
        }

        public static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
        {
            VirtualCategory category = categories.Find(c => c.GoodItemIds.Contains(goodItemId));
            if (category == null)
                throw new KeyNotFoundException("No category holds " + goodItemId);
            return category;
        }
    }

    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId) => StoreStorage.Balance(itemId);

        /// <summary>Adds to a balance; a lifetime good already owned stays as it is.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            int balance = StoreStorage.Balance(itemId);
            if (item is LifetimeVG)
            {
                if (balance > 0)
                    return;
                amount = 1;
            }
            StoreStorage.SetBalance(itemId, balance + amount);
            if (item is VirtualCurrency currency)
                StoreEvents.CurrencyBalanceChanged(currency, balance + amount, amount);
            else
                StoreEvents.GoodBalanceChanged((VirtualGood)item, balance + amount, amount);
        }

        /// <summary>A good priced in stars takes its price from the balance and is given; one priced in the
        /// market goes to billing, which answers unpaid.</summary>
        public static void BuyItem(string itemId)
        {
            var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            if (item.PurchaseType is PurchaseWithMarket market)
            {
                SoomlaStore.BuyInMarket(item, market.MarketItem);
                return;
            }
            var price = (PurchaseWithVirtualItem)item.PurchaseType;
            int balance = StoreStorage.Balance(price.TargetItemId);
            // A balance that is too small only prints a line and returns here, whereas Soomla's
            // BuyItem throws InsufficientFundsException.
            if (balance < price.Amount)
            {
                Console.WriteLine("store: " + itemId + " not bought: it costs " + price.Amount + " " + price.TargetItemId + ", the balance is " + balance);
                return;
            }
            Console.WriteLine("store: bought " + itemId + " for " + price.Amount + " " + price.TargetItemId);
            StoreStorage.SetBalance(price.TargetItemId, balance - price.Amount);
            StoreEvents.CurrencyBalanceChanged((VirtualCurrency)StoreInfo.GetItemByItemId(price.TargetItemId), balance - price.Amount, -price.Amount);
            GiveItem(itemId, 1);
        }

        /// <summary>Under the CATEGORY model, equipping one good unequips the others of its category.</summary>
        public static void EquipVirtualGood(string itemId)
        {
            // No balance is checked, so a good that is not owned can still be equipped here,
            // whereas Soomla throws NotEnoughGoodsException.
            foreach (string other in StoreInfo.GetCategoryForVirtualGood(itemId).GoodItemIds)
            {
                if (other != itemId && StoreStorage.Equipped(other))
                    StoreStorage.SetEquipped(other, false);
            }
            StoreStorage.SetEquipped(itemId, true);
        }

        public static void UnEquipVirtualGood(string itemId) => StoreStorage.SetEquipped(itemId, false);

        public static bool IsVirtualGoodEquipped(string itemId) => StoreStorage.Equipped(itemId);
    }

    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        /// <summary>Billing's answer: unpaid, unless a test's own call says otherwise.</summary>
        internal static bool MarketPays;

        internal static void Reset()
        {
            Initialized = false;
            MarketPays = false;
            StoreEvents.Reset();
        }

        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            Initialized = true;
            StoreEvents.Initialized();
        }

        internal static void BuyInMarket(PurchasableVirtualItem item, MarketItem product)
        {
            Console.WriteLine("store: market purchase of " + product.ProductId + " for " + product.MarketPriceAndCurrency + " started");
            StoreEvents.MarketPurchaseStarted(item);
            if (!MarketPays)
            {
                Console.WriteLine("store: market purchase of " + product.ProductId + " cancelled: not paid");
                StoreEvents.MarketPurchaseCancelled(item);
                return;
            }
            Console.WriteLine("store: market purchase of " + product.ProductId + " paid");
            StoreInventory.GiveItem(item.ItemId, 1);
            StoreEvents.MarketPurchase(item);
        }

        /// <summary>Billing holds no purchase to restore.</summary>
        public static void RestoreTransactions()
        {
            StoreEvents.RestoreTransactionsStarted();
            Console.WriteLine("store: restore transactions finished: nothing was bought");
            StoreEvents.RestoreTransactionsFinished(false);
        }
    }
}
