/*
 * Pairs inspector-set data for one protector item with store state that SetDataForUI fills in from
 * the store library's catalog and inventory, looked up by itemId.
 */
using System;
using UnityEngine;
using Soomla.Store;

[Serializable]
public class ProtectorItemData 
{
    [SerializeField] GameObject protectorPrefab = null;
    public GameObject ProtectorPrefab {
        get { return protectorPrefab; }
    }

    [SerializeField] Sprite protectorSprite = null;
    public Sprite ProtectorSprite {
        get { return protectorSprite; }
    }

    [SerializeField] string itemId = string.Empty;
    public string ItemId {
        get { return itemId; }
    }

    [SerializeField] float maximumDPS = 270.0f;
    public float MaximumDPS {
        get { return maximumDPS; }
    }

    bool isRewardItem = false;
    public bool IsRewardItem {
        get { return isRewardItem; }
        set { isRewardItem = value; }
    }

    public bool isPurchased { get; set; }
    public bool isEquipped { get; set; }
    public bool isPremium { get; set; }

    public int price { set; get; }
    public string priceWithCurrency { set; get; }

    public UIProtectorItem linkedUI { get; set; }

    public void SetDataForUI() {
        // The direct cast expects the catalog entry for itemId to be a purchasable item.
        var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);

        // The item counts as purchased when its balance is above zero.
        isPurchased = 0 < StoreInventory.GetItemBalance(itemId);
        isEquipped = StoreInventory.IsVirtualGoodEquipped(itemId);
        isPremium = item.PurchaseType is PurchaseWithMarket;

        // Market items get a price string with currency, and other items get an amount of virtual
        // currency; each call sets only one of price and priceWithCurrency, and the other keeps
        // its last value.
        if (isPremium) {
            var productInfo = (item.PurchaseType as PurchaseWithMarket).MarketItem;
            priceWithCurrency = productInfo.MarketPriceAndCurrency;
        } else {
            price = (item.PurchaseType as PurchaseWithVirtualItem).Amount;
        }

		isRewardItem = Singleton<ProtectorItemManager>.Instance.IsRewardItem (itemId);
    }

}
