/*
 * Declares the store catalogue passed to the Soomla store: one virtual currency, three coin bags
 * bought with real money that credit that currency, a starter pack, three boosters priced in the
 * currency and a lifetime no-ads item. The public id constants are shared with the helper classes,
 * while the item objects stay private and reach the store only through the IStoreAssets getters.
 * Localized names and descriptions are read once, when the static fields are initialized, so they
 * keep the language that is active at that moment.
 */
using System.Collections.Generic;
using Random = System.Random;
using Soomla.Store;

public class StoreAssets : IStoreAssets
{
    /// <summary>
    /// 游戏货币
    /// </summary>
    public const string CALNEREX_CURRENCY_ITEM_ID = "currency_calnerex";

    /// <summary>
    /// Games 包
    /// </summary>
    public const string GOLD_COINS_BAG_PRODUCT_ID = "coins_bag_gold";
    /// <summary>
    /// Each bag id is also passed as the market product id of that bag's PurchaseWithMarket below.
    /// </summary>
    public const string SILVER_COINS_BAG_PRODUCT_ID = "coins_bag_silver";
    public const string BRONZE_COINS_BAG_PRODUCT_ID = "coins_bag_bronze";

    /// <summary>
    /// Games 套装
    /// </summary>
    public const string STARTERS_PACK_PRODUCT_ID = "pack_starter";

    /// <summary>
    /// Boosters 
    /// </summary>
    public const string BOOSTER_SHIELD_ITEM_ID = "booster_shield";
    public const string BOOSTER_MIRROR_PROOF_ITEM_ID = "booster_mirror_proof";
    public const string BOOSTER_TIME_ANOMALY_ITEM_ID = "booster_time_anomaly";

    // Booser prices
    public const int BOOSTER_SHIELD_PRICE = 90;
    /// <summary>
    /// Prices are in Calnerex coins, charged through PurchaseWithVirtualItem.
    /// </summary>
    public const int BOOSTER_MIRROR_PROOF_PRICE = 130;
    /// <summary>
    /// Each price is the currency amount set in the matching booster's PurchaseWithVirtualItem
    /// below.
    /// </summary>
    public const int BOOSTER_TIME_ANOMALY_PRICE = 180;

    public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";

    /// <summary>
    /// Game Currency
    /// </summary>
    private static readonly VirtualCurrency CALNEREX_CURRENCY = new VirtualCurrency(
        "Calnerex",
        "Calnerex Coins",
        CALNEREX_CURRENCY_ITEM_ID);


    /// <summary>
    /// Games
    /// </summary>
    private const int GOLD_COINS_BAG_COINS = 10000;
    /// <summary>
    /// The localized description is a format string whose {0} receives the formatted coin count,
    /// 10000 for this bag; the pack credits that many Calnerex units for a 4.99 market purchase.
    /// </summary>
    private static readonly VirtualCurrencyPack GOLD_COINS_BAG = new VirtualCurrencyPack(
        GlobalManager.Localization.GetText("ShopProductName_coins_bag_gold"),
        string.Format(GlobalManager.Localization.GetText("ShopProductDesc_coins_bag_gold"), GameUtils.FormatPrice(GOLD_COINS_BAG_COINS)),
        GOLD_COINS_BAG_PRODUCT_ID,
        GOLD_COINS_BAG_COINS,	// number of currencies in the pack
        CALNEREX_CURRENCY_ITEM_ID, // the currency associated with this pack
        new PurchaseWithMarket(GOLD_COINS_BAG_PRODUCT_ID, 4.99));

    private const int SILVER_COINS_BAG_COINS = 3000;
    /// <summary>
    /// Silver gives 3000 coins for 1.99, against 1000 coins for 0.99 in the bronze bag.
    /// </summary>
    private static readonly VirtualCurrencyPack SILVER_COINS_BAG = new VirtualCurrencyPack(
        GlobalManager.Localization.GetText("ShopProductName_coins_bag_silver"),
        string.Format(GlobalManager.Localization.GetText("ShopProductDesc_coins_bag_silver"), GameUtils.FormatPrice(SILVER_COINS_BAG_COINS)),
        SILVER_COINS_BAG_PRODUCT_ID,
        SILVER_COINS_BAG_COINS, // number of currencies in the pack
        CALNEREX_CURRENCY_ITEM_ID, // the currency associated with this pack
        new PurchaseWithMarket(SILVER_COINS_BAG_PRODUCT_ID, 1.99));

    private const int BRONZE_COINS_BAG_COINS = 1000;
    private static readonly VirtualCurrencyPack BRONZE_COINS_BAG = new VirtualCurrencyPack(
        GlobalManager.Localization.GetText("ShopProductName_coins_bag_bronze"),
        string.Format(GlobalManager.Localization.GetText("ShopProductDesc_coins_bag_bronze"), GameUtils.FormatPrice(BRONZE_COINS_BAG_COINS)),
        BRONZE_COINS_BAG_PRODUCT_ID,
        BRONZE_COINS_BAG_COINS,	// number of currencies in the pack
        CALNEREX_CURRENCY_ITEM_ID, // the currency associated with this pack
        new PurchaseWithMarket(BRONZE_COINS_BAG_PRODUCT_ID, 0.99));


    /// <summary>
    /// Bought with real money but declared as a single-use good; it appears both in the general
    /// category and in GetGoods.
    /// </summary>
    private static readonly SingleUseVG STARTERS_PACK = new SingleUseVG(
        GlobalManager.Localization.GetText("ShopProductName_pack_starter"), // name
        GlobalManager.Localization.GetText("ShopProductDesc_pack_starter"), // description
        STARTERS_PACK_PRODUCT_ID, // item id
        new PurchaseWithMarket(STARTERS_PACK_PRODUCT_ID, 1.99));


    /// <summary>
    /// Boosters
    /// </summary>
    private static readonly VirtualGood BOOSTER_SHIELD_GOOD = new SingleUseVG(
            "Shield Booster", // name
            "Protection against mines", // description
            BOOSTER_SHIELD_ITEM_ID, // item id
            new PurchaseWithVirtualItem(CALNEREX_CURRENCY_ITEM_ID, BOOSTER_SHIELD_PRICE));

    /// <summary>
    /// Booster names and descriptions are fixed English strings, unlike the localized entries
    /// above.
    /// </summary>
    private static readonly VirtualGood BOOSTER_MIRROR_PROOF_GOOD = new SingleUseVG(
            "Mirror Proof Booster", // name
            "Mirror cell does not affect player behaviour for 10 seconds.", // description
            BOOSTER_MIRROR_PROOF_ITEM_ID, // item id
            new PurchaseWithVirtualItem(CALNEREX_CURRENCY_ITEM_ID, BOOSTER_MIRROR_PROOF_PRICE));

    private static readonly VirtualGood BOOSTER_TIME_ANOMALY_GOOD = new SingleUseVG(
            "Time Anomaly Booster", // name
            "Slows down game play time by 50% for 10 seconds. Player speed remains the same.", // description
            BOOSTER_TIME_ANOMALY_ITEM_ID, // item id
            new PurchaseWithVirtualItem(CALNEREX_CURRENCY_ITEM_ID, BOOSTER_TIME_ANOMALY_PRICE));

    /// <summary>
    /// Categories.
    /// </summary>
    private static readonly VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>()
    {
      STARTERS_PACK_PRODUCT_ID,
      BOOSTER_SHIELD_ITEM_ID,
      BOOSTER_MIRROR_PROOF_ITEM_ID,
      BOOSTER_TIME_ANOMALY_ITEM_ID
    }
    );

    /// <summary>
    /// Its id is the one StoreHelper checks after a market purchase to record that no-ads was
    /// bought.
    /// </summary>
    private static readonly VirtualGood NO_ADS_LTVG = new LifetimeVG(
        GlobalManager.Localization.GetText("ShopProductName_no_ads"), // name
        GlobalManager.Localization.GetText("ShopProductDesc_no_ads"), // description
        NO_ADS_LIFETIME_PRODUCT_ID, // item id
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 1.99));



    /** IStoreAssets **/

    public int GetVersion()
    {
        // Catalogue version reported to the store library.
        return 1;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        // Each getter builds a new array on every call, but the items in it are the shared static
        // instances.
        return new VirtualCurrency[] { CALNEREX_CURRENCY };
    }

    public VirtualGood[] GetGoods()
    {
        // Holds five goods: the three boosters, the no-ads item and the starter pack; the coin
        // bags are returned separately by GetCurrencyPacks.
        return new VirtualGood[] 
    { 
      BOOSTER_SHIELD_GOOD,
      BOOSTER_MIRROR_PROOF_GOOD,
      BOOSTER_TIME_ANOMALY_GOOD,
        NO_ADS_LTVG,
      STARTERS_PACK 
    };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] {GOLD_COINS_BAG, SILVER_COINS_BAG, BRONZE_COINS_BAG};
    }

    public VirtualCategory[] GetCategories()
    {
        // This is the only category, and the no-ads item is not among its ids.
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }

}
