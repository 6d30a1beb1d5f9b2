/*
 * Maps each booster type to its store item id and its coins price using two matching switches.
 * Only Shield, MirrorProof and TimeAnomaly are handled, and any other value throws
 * NotSupportedException, so a new booster type needs a case in both switches.
 */
using System;

/// <summary>
/// Store good and coins price of each booster, as registered in StoreAssets.
/// </summary>
public static class BoosterTypeHelper
{
    public static string GetBoosterStoreAssetItemId(BoosterType boosterType)
    {
        switch (boosterType)
        {
            case BoosterType.Shield:
                return StoreAssets.BOOSTER_SHIELD_ITEM_ID;

            case BoosterType.MirrorProof:
                return StoreAssets.BOOSTER_MIRROR_PROOF_ITEM_ID;

            case BoosterType.TimeAnomaly:
                return StoreAssets.BOOSTER_TIME_ANOMALY_ITEM_ID;

            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Has the same cases as the item id lookup, which keeps each price paired with its item by
    /// booster type.
    /// </summary>
    public static int GetBoosterStoreAssetCoinsPrice(BoosterType boosterType)
    {
        switch (boosterType)
        {
            case BoosterType.Shield:
                return StoreAssets.BOOSTER_SHIELD_PRICE;

            case BoosterType.MirrorProof:
                return StoreAssets.BOOSTER_MIRROR_PROOF_PRICE;

            case BoosterType.TimeAnomaly:
                return StoreAssets.BOOSTER_TIME_ANOMALY_PRICE;

            default:
                throw new NotSupportedException();
        }
    }
}
