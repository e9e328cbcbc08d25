/*
 * One entry in the protector shop. It shows a protector's sprite, price or requirement label and
 * equip toggle from a ProtectorItemData, and turns taps into equipping or buying through the store
 * inventory. SetUIWithData must run first, as Update and OnClick read the stored data. Equipping
 * goes through the toggle: setting isOn fires ToggleValueChanged, which updates the store's
 * equipped state, swaps the game's protector and recolours the images. Timed Invoke calls put the
 * price labels back after the temporary buy and not-enough labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProtectorItem : MonoBehaviour
{
	/// <summary>
	/// Equipped items are fully opaque; unequipped and unpurchased items share 40% opacity.
	/// </summary>
	public static Color equippedItemColor = new Color(1.0f, 1.0f, 1.0f, 1.00f);
	public static Color unEquippedItemColor = new Color(1.0f, 1.0f, 1.0f, 0.40f);
	public static Color notPurchasedItemColor = new Color(1.0f, 1.0f, 1.0f, 0.40f);


	[SerializeField] private Transform modelTransformCached;
	[SerializeField] private Image mainProtectorImage;
	[SerializeField] private Image subProtectorImage;
	[SerializeField] private Image centerImage;
	[SerializeField] private Text marketPrice;
	[SerializeField] private Text virtualPrice;
	[SerializeField] private Text requirement;
	[SerializeField] private Toggle toggle;
	[SerializeField] private GameObject newLabel = null;
	[SerializeField] private GameObject buyLabel = null;
	[SerializeField] private GameObject notEnoughLabel = null;


	private ProtectorItemData _data;


	public Toggle Toggle			{get{return this.toggle;}}


	//Protected.
	private void Awake()
	{
		this.toggle.onValueChanged.AddListener(this.ToggleValueChanged);
	}


	private void Update()
	{
		// Spin rate follows MaximumDPS: at 100 DPS the model turns 10 degrees per second,
		// clockwise because the angle is negative.
		this.modelTransformCached.Rotate(Vector3.forward, Time.deltaTime * -this._data.MaximumDPS * 0.1f);
	}


	//Public.
	public void SetUIWithData(ProtectorItemData data)
	{
		this._data = data;
		
		bool isRewardItem = Singleton<ProtectorItemManager>.Instance.IsRewardItem(data.ItemId);
		// For an unpurchased item, the market price shows when it is premium, the star price when
		// it is neither premium nor a reward item, and the requirement text when it is a reward
		// item.
		this.marketPrice.gameObject.SetActive(data.isPurchased == false && data.isPremium);
		this.virtualPrice.gameObject.SetActive(data.isPurchased == false && data.isPremium == false && !isRewardItem);
		this.requirement.gameObject.SetActive(data.isPurchased == false && isRewardItem);
		this.buyLabel.SetActive(false);
		this.notEnoughLabel.SetActive(false);

		// Cancels pending label-restoring Invoke calls, so an earlier tap can't change the labels
		// after new data is set.
		this.CancelInvoke();

		//If i item is premium item, it should show premium price.
		if(data.isPremium)
		{
			this.marketPrice.text = data.priceWithCurrency;
		}
		else if(isRewardItem == false)
		{
			this.virtualPrice.text = data.price.ToString();
		}
		else
		{
			this.requirement.text = Singleton<ProtectorItemManager>.Instance.GetRequirement(data.ItemId);
		}

		//If item is already purchased, price tag should not be shown.
		this.toggle.gameObject.SetActive(data.isPurchased);
		this.toggle.isOn = data.isEquipped;

		// Set sprite.
		this.mainProtectorImage.sprite = data.ProtectorSprite;
		this.subProtectorImage.sprite = data.ProtectorSprite;

		SetProtectorColor(data.isPurchased, data.isEquipped);
	}


	public void OnClick()
	{
		// Ownership is read again from the store balance, as a purchase may have completed since
		// the data was set.
		this._data.isPurchased = 0 < Soomla.Store.StoreInventory.GetItemBalance(itemId : this._data.ItemId);

		//When player attempt to buy item.
		if(this._data.isPurchased)
		{
			if(this.toggle.isOn)
			{
				return;
			}
					
			Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.EQUIP, channel : eSOUND_CHANNEL.EFFECT, loop : false);

			//When player purchased item, item should be equip.
			this.toggle.isOn = true;

			//First, remove newIcon on UI.
			if(Singleton<ProtectorItemManager>.Instance.IsNewItem(this._data.ItemId))
			{
				Singleton<ProtectorItemManager>.Instance.RemoveNewIcon(this._data.ItemId);

				//Refresh icon actually.
				Singleton<ProtectorItemManager>.Instance.RefreshNewIcons();
			}
		}
		else
		{
			bool isRewardItem = Singleton<ProtectorItemManager>.Instance.IsRewardItem(this._data.ItemId);

			// Reward items can't be bought; tapping one only plays an error sound.
			if(isRewardItem)
			{
				Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.CLICK_ERROR, channel : eSOUND_CHANNEL.EFFECT, loop : false);

				return;
			}

			// Premium items show a market price, so only non-premium items are checked against the
			// star balance.
			if(this._data.isPremium == false && Soomla.Store.StoreInventory.GetItemBalance(itemId : CosmosAssets.STAR_CURRENCY.ItemId) < this._data.price)
			{
				// While the label is showing, further taps stay silent and don't restart its
				// two-second timer.
				if(this.notEnoughLabel.activeSelf == false)
				{
					Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.CLICK_ERROR, channel : eSOUND_CHANNEL.EFFECT, loop : false);
				
					this.notEnoughLabel.SetActive(true);
					this.virtualPrice.gameObject.SetActive(false);

					Invoke("HideNotEnoughLabelAndShowVirtualPrice", 2.0f);
				}

				return;
			}

			// Buying takes two taps: the first shows the buy label for two seconds, and a second
			// tap within that time makes the purchase.
			if(this.buyLabel.activeSelf == false)
			{
				Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.COMMON_CLICK, channel : eSOUND_CHANNEL.EFFECT, loop : false);
				
				this.buyLabel.SetActive(true);
				this.virtualPrice.gameObject.SetActive(false);
				this.marketPrice.gameObject.SetActive(false);

				Invoke("HideBuyLabelAndRestoreLabels", 2.0f);
			}
			else
			{
				this.buyLabel.SetActive(false);

				Soomla.Store.StoreInventory.BuyItem(itemId : this._data.ItemId);
			}
		}
	}


	public void Equip()
	{
		this.toggle.isOn = true;		
	}


	public void ToggleValueChanged(bool isSelected)
	{
		// Also runs when the toggle group switches another item on and turns this one off, which
		// unequips this item in the store.
		if(isSelected == true)
		{
			this._data.isEquipped = true;

			//Mark as equipped in virtual inventory.
			Soomla.Store.StoreInventory.EquipVirtualGood(itemId : this._data.ItemId);

			Singleton<GameManager>.Instance.Protector.ChangeProtector(this._data.ProtectorPrefab, this._data.MaximumDPS);
		}
		else
		{
			this._data.isEquipped = false;

			Soomla.Store.StoreInventory.UnEquipVirtualGood(itemId : this._data.ItemId);
		}

		// Always colours the item as purchased, whatever its stored purchase state.
		SetProtectorColor(true, isSelected);
	}


	private void SetProtectorColor(bool isPurchased, bool isEquipped)
	{
		Color tempColor;

		if(isPurchased == false)
		{
			tempColor = notPurchasedItemColor;
		}
		else
		{
			if(isEquipped)
			{
				tempColor = equippedItemColor;
			}
			else
			{
				tempColor = unEquippedItemColor;
			}
		}

		this.mainProtectorImage.color = tempColor;
		this.subProtectorImage.color = tempColor;
		this.centerImage.color = tempColor;
	}


	public void SetNewIcon(bool visible)
	{
        this.newLabel.SetActive(visible);
	}


	private void HideBuyLabelAndRestoreLabels()
	{
		this.buyLabel.SetActive(false);
		this.marketPrice.gameObject.SetActive(this._data.isPurchased == false && this._data.isPremium == true);
		this.virtualPrice.gameObject.SetActive(this._data.isPurchased == false && this._data.isPremium == false);
	}


	private void HideNotEnoughLabelAndShowVirtualPrice()
	{
		this.notEnoughLabel.SetActive(false);
		// Only reached for non-premium items, which are the only ones checked against the star
		// balance.
		this.virtualPrice.gameObject.SetActive(true);
	}
}
