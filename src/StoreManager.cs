/*
 * Connects the Soomla store to the rest of the game. On Start it subscribes handlers to store
 * events and then initializes the store with the CosmosAssets catalog. When initialization
 * finishes, it applies the no-ads state and gives and equips the base protector if none is owned.
 * It then grants version rewards, applies the equipped protector to the game's protector and shows
 * the star balance. Later events update ads, UI and achievements, and each handled purchase or
 * restore outcome turns the loading panel off again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class StoreManager : Singleton<StoreManager>
{
    /// <summary>
    /// The free-gift settings are only exposed as read-only properties; none of the store handlers
    /// here read them.
    /// </summary>
    [SerializeField]
    private int freeGiftIntervalMin = 180;
    public int FreeGiftIntervalMin
    {
        get { return freeGiftIntervalMin; }
    }
    [SerializeField]
    private int freeGiftMinAmount = 15;
    public int FreeGiftMinAmount
    {
        get { return freeGiftMinAmount; }
    }
    [SerializeField]
    private int freeGiftMaxAmount = 30;
    public int FreeGiftMaxAmount
    {
        get { return freeGiftMaxAmount; }
    }


    protected void Start()
    {
        // The handlers are attached before SoomlaStore.Initialize, so the initialized event cannot
        // fire before onSoomlaStoreInitialized is listening.
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
        StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
        SoomlaStore.Initialize(new CosmosAssets());
    }

    private void onSoomlaStoreInitialized()
    {
        // A balance above zero means the lifetime no-ads good is owned, so ads are restricted and
        // the banner is hidden. Otherwise the banner shows only once the tutorial is done.
        if(0 < StoreInventory.GetItemBalance(CosmosAssets.NO_ADS_LTVG.ItemId))
        {
            AdmobManager.Instance.IsAdsRestricted = true;
            AdmobManager.Instance.HideBanner();
        }
        else if(CachedDataManager.IsTutorialDone)
        {
            AdmobManager.Instance.ShowBanner(1f);
        }
                
        // A balance of 0 means no base protector is owned. It is then given and equipped, so the
        // equipped-protector search below has something to find.
        if (0 == StoreInventory.GetItemBalance(CosmosAssets.PROTECTOR_BASE_001_ITEM_ID))
        {
            StoreInventory.GiveItem(CosmosAssets.PROTECTOR_BASE_001_ITEM_ID, 1);
            StoreInventory.EquipVirtualGood(CosmosAssets.PROTECTOR_BASE_001_ITEM_ID);
        }

        // Only VERSION-type rewards are considered. Each one is granted when its Value equals the
        // current version number and the player does not own the item yet, so repeated starts do
        // not stack copies.
        List<ProtectorRewardItemData> rewardItems = ProtectorItemManager.Instance.RewardItems.FindAll((x) => { return eREWARD_TYPE.VERSION == x.Type; });

        for(int i=0; i<rewardItems.Count; i++)
        {
            if (rewardItems[i].Value == NotificationManager.GetVersionNumber())
            {
                ProtectorItemData data = ProtectorItemManager.Instance.GetProtectorItem(rewardItems[i].ItemId);
                if(false == data.isPurchased)
                {
                    StoreInventory.GiveItem(rewardItems[i].ItemId, 1);
                }
            }
        }
        
        // Walks the category in its listed order and applies the first equipped protector's prefab
        // and DPS. The CATEGORY equipping model means there is at most one equipped protector.
        List<string> productItems = CosmosAssets.PROTECTOR_CATEGORY.GoodItemIds;

        for (int i = 0; i < productItems.Count; i++)
        {
            string itemId = productItems[i];
            if (StoreInventory.IsVirtualGoodEquipped(itemId))
            {
                ProtectorItemData data = ProtectorItemManager.Instance.GetProtectorItem(itemId);
                GameManager.Instance.Protector.ChangeProtector(data.ProtectorPrefab, data.MaximumDPS);
                break;
            }
        }

        // Shows the stored star balance with false as the second argument, where
        // onCurrencyBalanceChanged passes true.
        UIManager.Instance.SetCurrency(StoreInventory.GetItemBalance(CosmosAssets.STAR_CURRENCY_ITEM_ID), false);

    }

    private void onGoodBalanceChanged(VirtualGood virtualGood, int balance, int amountAdded)
    {
        // The no-ads check comes first because that good belongs to no category, so the category
        // lookup below only runs for categorized goods.
        if (CosmosAssets.NO_ADS_LTVG.ItemId == virtualGood.ItemId)
        {
            // Reads the stored balance instead of the event's balance argument. Only a positive
            // balance swaps the no-ads button for the other-games link and reports the purchase.
            if (0 < StoreInventory.GetItemBalance(CosmosAssets.NO_ADS_LTVG.ItemId))
            {
                AdmobManager.Instance.IsAdsRestricted = true;
                AdmobManager.Instance.HideBanner();

                UIManager.Instance.NoAdsButton.SetActive(false);
                UIManager.Instance.OtherGamesLinkButton.SetActive(true);                
                GoogleAnalyticsManager.Instance.ReportPurchasing(virtualGood.ItemId);
            }
        }
        else if(CosmosAssets.PROTECTOR_CATEGORY.Name == StoreInfo.GetCategoryForVirtualGood(virtualGood.ItemId).Name)
        {
            // Any protector balance change refreshes that item's UI. It also re-counts purchased
            // protectors for the count achievement and refreshes the new-item icons.
            UIManager.Instance.UpdateProtetorItem( virtualGood.ItemId );
            int protectorCount = ProtectorItemManager.Instance.GetPurchasedProtectorCount();
            SocialManager.Instance.UnlockAchievementProtectorCount(protectorCount);
            ProtectorItemManager.Instance.RefreshNewIcons();
        }
    }

    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        // Uses the new balance carried by the event and passes true as the second argument.
        UIManager.Instance.SetCurrency(balance, true);
    }

    private void onMarketPurchaseStarted(PurchasableVirtualItem obj)
    {
        // Purchase and restore starts show the loading panel with 7.0f. Each handled end of those
        // flows below hides it with 0f.
        UIManager.Instance.SetLoadingPanel(true, 7.0f);
    }

    private void onMarketPurchase(PurchasableVirtualItem arg1, string arg2, Dictionary<string, string> arg3)
    {        
        UIPopupManager.Instance.PurchaseSucceedPopup.Open();
        UIManager.Instance.SetLoadingPanel(false, 0f);
    }

    private void onMarketPurchaseCancelled(PurchasableVirtualItem obj)
    {
        UIPopupManager.Instance.PurchaseFailedPopup.Open();
        UIManager.Instance.SetLoadingPanel(false, 0f);
    }

    /// <summary>
    /// An unexpected store error only hides the loading panel and opens no popup.
    /// </summary>
    private void onUnexpectedErrorInStore(string error)
    {
        UIManager.Instance.SetLoadingPanel(false, 0f);
    }

    private void onRestoreTransactionsStarted()
    {
        UIManager.Instance.SetLoadingPanel(true, 7.0f);
    }

    private void onRestoreTransactionsFinished(bool done)
    {
        // The done flag picks between the restored popup and the restore-failed popup; the panel
        // is hidden in both cases.
        if (done)
            UIPopupManager.Instance.PurchaseRestoredPopup.Open();
        else
            UIPopupManager.Instance.RestoringPurchaseFailedPopup.Open();

        UIManager.Instance.SetLoadingPanel(false, 0f);
    }
}
