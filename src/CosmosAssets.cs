/*
 * Defines the game's store catalog for the Soomla store library: one star currency, twenty-one
 * equippable protectors bought with stars, and a lifetime no-ads good bought through the platform
 * market. Each good is built once in a static field from the string id constants above it. The
 * goods are grouped into a single Protectors category and handed to the library through the
 * IStoreAssets methods at the bottom. StoreManager feeds a new instance of this class to
 * SoomlaStore.Initialize. Static fields initialize in textual order, so every good must be
 * declared above the category that reads its ItemId.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// Every catalog object is static, so all instances share the same goods, and the interface methods
/// only wrap those shared objects in new arrays on each call.
/// </summary>
public class CosmosAssets : IStoreAssets 
{
	   // Virtual Currency
    public const string STAR_CURRENCY_ITEM_ID = "currency_star";

    // Non-consumables

    public const string NO_ADS_LIFETIME_PRODUCT_ID = "com.dalrovio.whitedwarf.no_ads_001";

    // Equippable Protectors
    public const string PROTECTOR_BASE_001_ITEM_ID = "protector_base_001";
    /// <summary>
    /// These protector ids serve as both the display name and the item id of each good below.
    /// StoreManager and ProtectorItemManager look goods up by these exact strings, so changing one
    /// changes which stored balance and item data it maps to.
    /// </summary>
    public const string PROTECTOR_BLOCK_001_ITEM_ID = "protector_block_001";
    public const string PROTECTOR_BLOCK_002_ITEM_ID = "protector_block_002";
    public const string PROTECTOR_BLOCK_003_ITEM_ID = "protector_block_003";
    public const string PROTECTOR_BLOCK_004_ITEM_ID = "protector_block_004";
    public const string PROTECTOR_SPIKY_001_ITEM_ID = "protector_spiky_001";
    public const string PROTECTOR_SPIKY_002_ITEM_ID = "protector_spiky_002";
    public const string PROTECTOR_SPIKY_003_ITEM_ID = "protector_spiky_003";
    public const string PROTECTOR_SWIFT_001_ITEM_ID = "protector_swift_001";
    public const string PROTECTOR_SWIFT_002_ITEM_ID = "protector_swift_002";
    public const string PROTECTOR_ICEBERG_001_ITEM_ID = "protector_iceberg_001";
    public const string PROTECTOR_ICEBERG_002_ITEM_ID = "protector_iceberg_002";
    public const string PROTECTOR_CONE_001_ITEM_ID = "protector_cone_001";
    public const string PROTECTOR_CLOUD_001_ITEM_ID = "protector_cloud_001";
    public const string PROTECTOR_CLOUD_002_ITEM_ID = "protector_cloud_002";
    public const string PROTECTOR_CLOUD_003_ITEM_ID = "protector_cloud_003";
    public const string PROTECTOR_FLAME_001_ITEM_ID = "protector_flame_001";
    public const string PROTECTOR_GHOST_001_ITEM_ID = "protector_ghost_001";
    public const string PROTECTOR_GHOST_002_ITEM_ID = "protector_ghost_002";
    public const string PROTECTOR_GLYPH_001_ITEM_ID = "protector_glyph_001";
    public const string PROTECTOR_DRAGON_001_ITEM_ID = "protector_dragon_001";

	   /// <summary>
	   /// Holds no instance state; the constructor has nothing to set up.
	   /// </summary>
	   public CosmosAssets() 
    {
        
    }
		
		// Currency
    public static VirtualCurrency STAR_CURRENCY = new VirtualCurrency(
        "Star",
        "",
        STAR_CURRENCY_ITEM_ID
    );

    // Equippables
    public static VirtualGood PROTECTOR_BASE_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_BASE_001_ITEM_ID,
        "It is given at first", // description
        PROTECTOR_BASE_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 0)
    );
    /// <summary>
    /// Each protector uses the CATEGORY equipping model: equipping one good in the Protectors
    /// category unequips the others there, so at most one protector is equipped. StoreManager
    /// relies on that when it stops at the first equipped id. The base protector above costs 0
    /// stars, and StoreManager gives it on first start; this one costs 10.
    /// </summary>
    public static VirtualGood PROTECTOR_BLOCK_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_BLOCK_001_ITEM_ID,
        "It has one solid block", // description
        PROTECTOR_BLOCK_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 10)
    );
    /// <summary>
    /// Block prices climb 10, 30, 50, 100 stars across the four levels. Buying one deducts that
    /// many stars from the balance under STAR_CURRENCY_ITEM_ID.
    /// </summary>
    public static VirtualGood PROTECTOR_BLOCK_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_BLOCK_002_ITEM_ID,
        "It has two solid blocks", // description
        PROTECTOR_BLOCK_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 30)
    );
    public static VirtualGood PROTECTOR_BLOCK_003 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_BLOCK_003_ITEM_ID,
        "It has three solid blocks", // description
        PROTECTOR_BLOCK_003_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 50)
    );
    public static VirtualGood PROTECTOR_BLOCK_004 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_BLOCK_004_ITEM_ID,
        "It has two solid blocks", // description
        PROTECTOR_BLOCK_004_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    /// <summary>
    /// The spiky levels cost 10, 30 and 50 stars, the same as the first three block levels.
    /// </summary>
    public static VirtualGood PROTECTOR_SPIKY_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_SPIKY_001_ITEM_ID,
        "It has one sharp spike", // description
        PROTECTOR_SPIKY_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 10)
    );
    public static VirtualGood PROTECTOR_SPIKY_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_SPIKY_002_ITEM_ID,
        "It has two sharp spikes", // description
        PROTECTOR_SPIKY_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 30)
    );
    public static VirtualGood PROTECTOR_SPIKY_003 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_SPIKY_003_ITEM_ID,
        "It has three sharp spikes", // description
        PROTECTOR_SPIKY_003_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 50)
    );
    /// <summary>
    /// The two swift levels cost 50 and then 100 stars.
    /// </summary>
    public static VirtualGood PROTECTOR_SWIFT_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_SWIFT_001_ITEM_ID,
        "It is agile", // description
        PROTECTOR_SWIFT_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 50)
    );
    public static VirtualGood PROTECTOR_SWIFT_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_SWIFT_002_ITEM_ID,
        "It is agile", // description
        PROTECTOR_SWIFT_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    /// <summary>
    /// Both iceberg levels cost 100 stars, so the second level is no dearer than the first.
    /// </summary>
    public static VirtualGood PROTECTOR_ICEBERG_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_ICEBERG_001_ITEM_ID,
        "It has iceberg", // description
        PROTECTOR_ICEBERG_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_ICEBERG_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_ICEBERG_002_ITEM_ID,
        "It has iceberg", // description
        PROTECTOR_ICEBERG_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_CONE_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_CONE_001_ITEM_ID,
        "It has cone", // description
        PROTECTOR_CONE_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    /// <summary>
    /// The cloud levels cost 30, 50 and 50 stars, so the third costs the same as the second.
    /// </summary>
    public static VirtualGood PROTECTOR_CLOUD_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_CLOUD_001_ITEM_ID,
        "nice cloud", // description
        PROTECTOR_CLOUD_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 30)
    );
    public static VirtualGood PROTECTOR_CLOUD_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_CLOUD_002_ITEM_ID,
        "nice cloud", // description
        PROTECTOR_CLOUD_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 50)
    );
    public static VirtualGood PROTECTOR_CLOUD_003 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_CLOUD_003_ITEM_ID,
        "nice cloud", // description
        PROTECTOR_CLOUD_003_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 50)
    );
    /// <summary>
    /// Flame, like cone, ghost, glyph and dragon, sits at the 100-star top price.
    /// </summary>
    public static VirtualGood PROTECTOR_FLAME_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_FLAME_001_ITEM_ID,
        "nice flame", // description
        PROTECTOR_FLAME_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_GHOST_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_GHOST_001_ITEM_ID,
        "blooming ghost...", // description
        PROTECTOR_GHOST_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_GHOST_002 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_GHOST_002_ITEM_ID,
        "blooming ghost...", // description
        PROTECTOR_GHOST_002_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_GLYPH_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_GLYPH_001_ITEM_ID,
        "Looks like glyph...", // description
        PROTECTOR_GLYPH_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );
    public static VirtualGood PROTECTOR_DRAGON_001 = new EquippableVG
    (
        EquippableVG.EquippingModel.CATEGORY,
        PROTECTOR_DRAGON_001_ITEM_ID,
        "It has a wing of dragon...", // description
        PROTECTOR_DRAGON_001_ITEM_ID, // item id
        new PurchaseWithVirtualItem(STAR_CURRENCY_ITEM_ID, 100)
    );

    /// <summary>
    /// Lists all twenty-one protectors, in an order unlike GetGoods. StoreManager walks GoodItemIds
    /// in this order to find the equipped protector, and compares this Name with a good's category
    /// to route balance events. Reading ItemId here works only because each referenced good is
    /// declared above this field; moving the field higher would hit goods that are still null.
    /// </summary>
    public static VirtualCategory PROTECTOR_CATEGORY = new VirtualCategory
    (
        "Protectors", new List<string>(new string[] {
            PROTECTOR_BASE_001.ItemId,
			PROTECTOR_BLOCK_001.ItemId,
			PROTECTOR_SWIFT_001.ItemId,
			PROTECTOR_CLOUD_001.ItemId,
            PROTECTOR_FLAME_001.ItemId,
			PROTECTOR_ICEBERG_001.ItemId,
			PROTECTOR_SPIKY_001.ItemId,
            PROTECTOR_BLOCK_002.ItemId,
			PROTECTOR_SPIKY_002.ItemId,
			PROTECTOR_CLOUD_002.ItemId,
			PROTECTOR_BLOCK_003.ItemId,
			PROTECTOR_SPIKY_003.ItemId,
			PROTECTOR_CLOUD_003.ItemId,
            PROTECTOR_BLOCK_004.ItemId,
			PROTECTOR_SWIFT_002.ItemId,
			PROTECTOR_ICEBERG_002.ItemId,
			PROTECTOR_CONE_001.ItemId,
			PROTECTOR_GLYPH_001.ItemId,
			PROTECTOR_DRAGON_001.ItemId,
			PROTECTOR_GHOST_001.ItemId,
			PROTECTOR_GHOST_002.ItemId
        })
    );

    // Non consumables

    // In-app Purchases
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "No Ads", // name
        "No More Ads!", // description
        "no_ads", // item id
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 1.99)
        );
	
		/// <summary>
		/// Returns a fixed number alongside the asset lists; nothing here derives it from the
		/// catalog contents.
		/// </summary>
		public int GetVersion() {
			return 8;
		}

		/** The list of virtual currencies that are defined in the game economy. */
		public VirtualCurrency[] GetCurrencies() {
			// Stars are the only currency, and the protector prices and StoreManager's balance
			// display both refer to this one.
			return new VirtualCurrency[]{ STAR_CURRENCY };
		}

		/** The list of virtual goods that are defined in the game economy. */
		public VirtualGood[] GetGoods() {
			// Holds twenty-two goods: the no-ads good plus every protector named in
			// PROTECTOR_CATEGORY. A protector listed in the category but left out here would leave
			// the category naming an id with no good behind it.
			return new VirtualGood[] { 
				NO_ADS_LTVG, PROTECTOR_BASE_001,
				PROTECTOR_BLOCK_001, PROTECTOR_BLOCK_002, PROTECTOR_BLOCK_003, PROTECTOR_BLOCK_004,
				PROTECTOR_SPIKY_001, PROTECTOR_SPIKY_002, PROTECTOR_SPIKY_003, 
				PROTECTOR_SWIFT_001, PROTECTOR_SWIFT_002,
				PROTECTOR_ICEBERG_001, PROTECTOR_ICEBERG_002,
				PROTECTOR_CONE_001,
				PROTECTOR_CLOUD_001, PROTECTOR_CLOUD_002, PROTECTOR_CLOUD_003,
				PROTECTOR_FLAME_001,
				PROTECTOR_GHOST_001, PROTECTOR_GHOST_002,
				PROTECTOR_GLYPH_001,
				PROTECTOR_DRAGON_001
			};
		}

		/** The list of virtual currency packs that are defined in the game economy. */
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			// No star packs are defined, so stars are never sold as packs; the empty array still
			// satisfies the interface.
			return new VirtualCurrencyPack[] { };
		}

		/** The list of virtual categories that are defined in the game economy. */
		public VirtualCategory[] GetCategories() {
			// There is only one category. The no-ads good belongs to none, which is why
			// StoreManager tests for it before looking up a good's category.
			return new VirtualCategory[]{ PROTECTOR_CATEGORY };
		}
}
