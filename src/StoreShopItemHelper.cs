using System;

/// <summary>
/// Store shop items.
/// </summary>
public static class StoreShopItemHelper
{

    /// <summary>
    /// Gets the shop item identifier.
    /// </summary>
    /// <returns>The shop item identifier.</returns>
    /// <param name="shopItem">Shop item.</param>
    public static string GetShopItemId(StoreShopItem shopItem)
    {
        // Maps only real-money shop items; boosters have no case and fall to the default.
        switch (shopItem)
        {
            case StoreShopItem.NoAds:
                return StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID;

            case StoreShopItem.CoinsBagBronze:
                return StoreAssets.BRONZE_COINS_BAG_PRODUCT_ID;

            case StoreShopItem.CoinsBagSilver:
                return StoreAssets.SILVER_COINS_BAG_PRODUCT_ID;

            case StoreShopItem.CoinsBagGold:
                return StoreAssets.GOLD_COINS_BAG_PRODUCT_ID;

            case StoreShopItem.StartersPack:
                return StoreAssets.STARTERS_PACK_PRODUCT_ID;


            default:
                // Any unmapped StoreShopItem value ends up here, including values added to the
                // enum later.
                throw new NotSupportedException();
        }
    }

}
