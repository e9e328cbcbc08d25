/*
 * Tracks protector items, the score rules that award them, and which item ids still carry a "new"
 * badge. Awake polls every second until the Soomla store reports it is initialized, then prepares
 * each protector good's UI data once. RewardProcess grants unpurchased reward items through
 * StoreInventory. The new-badge list is read from a cached colon-separated string at Start,
 * written back to PlayerPrefs after every add or remove, and pushed to the shop icon and item
 * widgets by RefreshNewIcons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

///<summary>
///프로텍터 아이템을 관리한다.
///</summary>
public class ProtectorItemManager : Singleton<ProtectorItemManager>
{
    public const string NEWICON_PREF = "ProtectorShopNewIcon";

    [SerializeField]
    public List<ProtectorItemData> items = new List<ProtectorItemData>();
    [SerializeField]
    private List<ProtectorRewardItemData> rewardItems = new List<ProtectorRewardItemData>();
    [SerializeField]
    private List<string> newItemsList = new List<string>();

    public List<ProtectorRewardItemData> RewardItems { get { return rewardItems; } }
    
    private void Awake()
    {
        // Polling starts at once and repeats every second until CheckStoreInitialized sees the
        // store ready and cancels it.
        InvokeRepeating("CheckStoreInitialized", 0.0f, 1f);
    }

	private void Start ()
    {
        LoadNewItemList();
	}

    private void CheckStoreInitialized()
    {
        if (SoomlaStore.Initialized)
        {
            // Cancelling before SetData means the UI data is prepared only once, on the first tick
            // where the store is ready.
            CancelInvoke("CheckStoreInitialized");
            SetData();
        }
    }

    private void SetData()
    {
        // SetDataForUI is called on every lookup result, so each id in the category needs a
        // matching entry in items.
        List<string> itemIds = CosmosAssets.PROTECTOR_CATEGORY.GoodItemIds;

        for (int i = 0; i < itemIds.Count; i++)
        {
            string itemId = itemIds[i];
            ProtectorItemData itemData = GetProtectorItem(itemId);

            itemData.SetDataForUI();
        }
    }

    public ProtectorItemData GetProtectorItem(string itemId)
    {
        // List.Find returns the first match, or null when no entry has this id.
        return items.Find(x => itemId == x.ItemId);
    }

    public bool IsRewardItem(string itemId)
    {
        return rewardItems.Exists(x => itemId == x.ItemId);
    }

    public string GetRequirement(string itemId)
    {
        // The Find result is dereferenced directly, so only call this for ids where IsRewardItem
        // returns true.
        return rewardItems.Find(x => itemId == x.ItemId).Requirement;
    }

    public ProtectorItemData GetEquippedItem()
    {
        // Returns the first equipped entry, or null when nothing is equipped.
        return items.Find(x => true == x.isEquipped);
    }

    public void RewardProcess(int value)
    {
        // Score rewards are cumulative: every threshold at or below value qualifies, so thresholds
        // 100 and 500 with value 600 both grant their items. The isPurchased check keeps an item
        // from being given twice.
        var thresholdByValueList = rewardItems.FindAll(x => eREWARD_TYPE.SCORE == x.Type);

        for(int i = 0; i < thresholdByValueList.Count; i++)
        {
            if (thresholdByValueList[i].Value <= value)
            {
                ProtectorItemData item = GetProtectorItem(thresholdByValueList[i].ItemId);

                if (false == item.isPurchased)
                {
                    StoreInventory.GiveItem(thresholdByValueList[i].ItemId, 1);
                }
            }
        }

        thresholdByValueList.Clear();
        // These rewards need an exact score, and the item named by SubValue must be equipped. For
        // example, Value 77 matches only a score of exactly 77.
        thresholdByValueList = rewardItems.FindAll(x => eREWARD_TYPE.SPECIFIC_SCORE_WITH_SPECIFIC_ITEM == x.Type);

        for (int i = 0; i < thresholdByValueList.Count; i++)
        {
            if (StoreInventory.IsVirtualGoodEquipped(thresholdByValueList[i].SubValue)
                && thresholdByValueList[i].Value == value)
            {
                ProtectorItemData item = GetProtectorItem(thresholdByValueList[i].ItemId);

                if (false == item.isPurchased)
                {
                    StoreInventory.GiveItem(thresholdByValueList[i].ItemId, 1);
                }
            }
        }
    }

    private void LoadNewItemList()
    {
        string data = CachedDataManager.ShopNewIconInfo;

        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        // Splits the same ':' format that SaveNewIconList writes, so "a:b" restores ["a","b"].
        string[] lists = data.Split(':');

        for (int i = 0; i < lists.Length; i++)
        {
            newItemsList.Add(lists[i]);
        }

        // Any non-empty saved data turns the shop badge on before RefreshNewIcons runs.
        Singleton<UIManager>.Instance.SetNewProtectorIcon(true);
    }

    private void SaveNewIconList()
    {
        string data = string.Empty;
        // Joins the ids with ':' and no trailing separator: ["a","b"] becomes "a:b", and an empty
        // list becomes an empty string.
        for(int i = 0; i < newItemsList.Count; i++)
        {
            if(0 < i)
            {
                data += ":";
            }
            data += newItemsList[i];
        }
        
        PlayerPrefs.SetString("cosmos-game-shop-new-icon", data);
        PlayerPrefs.Save();
    }

    public void AddNewIcon(string itemId)
    {
        // Duplicates are not checked. List.Remove drops only the first match, so an id added twice
        // stays flagged after one removal.
        newItemsList.Add(itemId);
        SaveNewIconList();
    }

    public void RemoveNewIcon(string itemId)
    {
        newItemsList.Remove(itemId);
        SaveNewIconList();
    }

    public void RefreshNewIcons()
    {
        // The shop-level badge is shown while any id is listed. Only items with a linked widget
        // get their own flag.
        Singleton<UIManager>.Instance.SetNewProtectorIcon(0 == newItemsList.Count ? false : true);

        for (int i = 0; i < items.Count; i++)
        {
            if (null != items[i].linkedUI)
            {
                bool isNewItem = IsNewItem(items[i].ItemId);
                items[i].linkedUI.SetNewIcon(isNewItem);
            }
        }
    }

    public bool IsNewItem(string itemId)
    {
        return newItemsList.Exists(x => x == itemId);
    }

    public int GetPurchasedProtectorCount()
    {
        int count = 0;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].isPurchased)
            {
                count++;
            }
        }

        return count;
    }

    public int GetTotalProtectorCount()
    {
        return items.Count;
    }
}
