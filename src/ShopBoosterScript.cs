/*
 * Sets one booster's shop badge from the inventory: the owned count on red, or a plus sign in teal
 * that is drawn translucent when coins cannot cover the price.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class ShopBoosterScript : MonoBehaviour
{
    public BoosterType boosterType;
    public Text countText;
    public Image countPoint;
    public Image boosterImage;

    static readonly Color rColorEmpty = new Color32(0, 133, 139, 255);
    static readonly Color rColorCountBg = new Color32(255, 0, 0, 255);
    static readonly Color rColorDisabled = new Color32(0, 133, 139, 80);

    public void RefreshCount()
    {
        // calculating buy button
        int coinsPrice = BoosterTypeHelper.GetBoosterStoreAssetCoinsPrice(boosterType);
        int coinsBalance = StoreInventory.GetItemBalance("currency_calnerex");

        int boosterCount = StoreInventory.GetItemBalance(BoosterTypeHelper.GetBoosterStoreAssetItemId(boosterType));

        // A positive count wins regardless of coins. Example: with no boosters owned, a price of
        // 50 and 30 coins falls to the disabled colour (alpha 80 of 255). With exactly 50 coins
        // the opaque colour is used.
        if (boosterCount > 0)
        {
            //when you have items you will see count
            countText.text = boosterCount.ToString();
            countPoint.color = rColorCountBg;
        }
        else if (coinsPrice <= coinsBalance)
        {
            countText.text = "+";
            countPoint.color = rColorEmpty;
        }
        else
        {
            countText.text = "+";
            countPoint.color = rColorDisabled;
        }
    }
}
