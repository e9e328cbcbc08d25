using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// User interface class that controls protector shop.
/// Protector must already been sorted by price.
/// Price is integer.
/// </summary>
public class UIProtectorShop : MonoBehaviour
{
	/// <summary>
	/// Half the canvas width, so the first entry sits centered in the view.
	/// </summary>
	private Vector2 offset = Vector2.zero;
	private float itemSpacing = 400.0f;

	[SerializeField] private Transform displayTransformCached;
	[SerializeField] private GameObject itemUIPrefab;

	private int itemUICount;
	private RectTransform rectCached;
	private bool initialized = false;


	//Protected.
	private void Awake()
	{
		// Get RectTransform.
		this.rectCached = displayTransformCached.GetComponent<RectTransform>(); 

		// Set offset to half of the canvas width, so items start from the center.
		this.offset = new Vector2(UIManager.Instance.CanvasRectTransformCached.sizeDelta.x * 0.5f, 0.0f);
	}


	private void Start()
	{
		StartCoroutine(routine : this.SetDisplay());
	}


	//Public.
	public void Show()
	{
		this.gameObject.SetActive(true);
	}


	public void Hide()
	{
		// Stays visible until the entries are built, so the build is not interrupted.
		if(this.initialized)
		{
			this.gameObject.SetActive(false);
		}
	}


	//Set display
	private IEnumerator SetDisplay()
	{
		//Wait until soomla store is ready.
		while(SoomlaStore.Initialized == false)
		{
			yield return new WaitForSeconds(0.25f);
		}

		List<ProtectorItemData> collectedProtectorItemData = new List<ProtectorItemData>();
		List<ProtectorItemData> uncollectedProtectorItemData = new List<ProtectorItemData>();

		List<string> protectorItemIds = CosmosAssets.PROTECTOR_CATEGORY.GoodItemIds;

		//Get all protector data
		for(int i = 0; i < protectorItemIds.Count; i++)
		{
			string itemId = protectorItemIds[i];
			
			ProtectorItemData itemData = Singleton<ProtectorItemManager>.Instance.GetProtectorItem(itemId);

			if(itemData.isPurchased)
			{
				collectedProtectorItemData.Add(itemData);
			}
			else
			{
				uncollectedProtectorItemData.Add(itemData);
			}
		}

		//Create collected protector.
		for(int i = 0; i < collectedProtectorItemData.Count; i++)
		{
			this.CreateItemUI(collectedProtectorItemData[i]);

			// Creates one entry per frame to spread the instantiation cost.
			yield return null;
		}

		//And then uncollected protectors.
		for(int i = 0; i < uncollectedProtectorItemData.Count; i++)
		{
			this.CreateItemUI(uncollectedProtectorItemData[i]);

			yield return null;
		}

		// Set size delta
		this.rectCached.sizeDelta = new Vector2(this.itemUICount * this.itemSpacing + (this.offset.x - this.itemSpacing * 0.5f) * 2.0f, 460.0f);

		Singleton<ProtectorItemManager>.Instance.RefreshNewIcons();

		this.initialized = true;
	}


	private void CreateItemUI(ProtectorItemData itemData)
	{
		//Create UI instance.
		GameObject itemGameObject = Instantiate(itemUIPrefab);

		//Get rect transform.
		RectTransform itemRect = itemGameObject.GetComponent<RectTransform>();

		//Set parent. And position & scale.
		itemRect.SetParent(displayTransformCached);
		// Entries step 400 units right from the center, e.g. the third sits at offset.x + 800.
		itemRect.anchoredPosition = new Vector2(this.offset.x + this.itemUICount * this.itemSpacing, this.offset.y);
		itemRect.localScale = Vector2.one;

		//This value is used for moving ShopUI horizontally.
		++this.itemUICount;	

		//Set ProtectorItemUI setting.
		UIProtectorItem itemUI = itemGameObject.GetComponent<UIProtectorItem>();
		itemUI.SetUIWithData(itemData);
		// Sharing one ToggleGroup lets only one protector be equipped at a time.
		itemUI.Toggle.group = this.displayTransformCached.GetComponent<ToggleGroup>();

		//Set reference.
		itemData.linkedUI = itemUI;
	}


	/// <summary>
	/// Updates the UI of indicated item.
	/// </summary>
	public void UpdateProtectorItem(string itemId)
	{
		ProtectorItemData itemData = Singleton<ProtectorItemManager>.Instance.GetProtectorItem(itemId);

		//Set new data, it might change the equipped item into unequipped.
		itemData.SetDataForUI();

		//If reference of this item has UI instance, then set UI accordingly.
		if(itemData.linkedUI != null)
		{
			itemData.linkedUI.SetUIWithData(itemData);

			//If shop is opened right now(meaning that user try to purchase item), it has to be equipped.
			if(gameObject.activeSelf && itemData.IsRewardItem == false && itemData.isPurchased)
			{
				Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.EQUIP, channel : eSOUND_CHANNEL.EFFECT, loop : false);

				itemData.linkedUI.Equip();
			}
		}

		//And if shop is not opened right now(meaning that user could unlock item by a reward item),
		//new icon will be shown on the upper-right of the protector item. And the item will be shown
		//highlighted.
		if(this.gameObject.activeSelf == false && itemData.ItemId != "protector_base_001")
		{
			Singleton<ProtectorItemManager>.Instance.AddNewIcon(itemData.ItemId);
		}
	}
}
