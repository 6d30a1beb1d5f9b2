/*
 * Fills one shop row on Start from the store catalogue entry for its item, and hands purchases to
 * the enclosing ShopChooseItemDialog. A lifetime product with a positive balance shows localized
 * owned text and hides its buy button; any other row shows the market price.
 */
using System.Globalization;
using Shared;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class ShopMarketItemScript : MonoBehaviour
{
    public StoreShopItem storeShopItem;
    public bool isLifeTimeProduct;

    public Text itemNameText;
    public Text itemPriceText;
    public Text itemDescriptionText;

    public Button buyButton;

    protected void Start()
    {
        PurchasableVirtualItem purchasableItem = StoreInfo.GetPurchasableItemWithProductId(StoreShopItemHelper.GetShopItemId(storeShopItem)); 

        itemNameText.text = purchasableItem.Name;
        itemDescriptionText.text = Utility.RichTextBoldReplace(purchasableItem.Description);

        bool isOwner = false;
        if (isLifeTimeProduct)
        {
            int stacking = StoreInventory.GetItemBalance(StoreShopItemHelper.GetShopItemId(storeShopItem));
            if (0 < stacking)
            {
                isOwner = true;
            }
        }

        if (isOwner)
        {
            // no item costs
            itemPriceText.text = GlobalManager.Localization.GetText("ShopOwned");
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            // Every item not shown as owned must be bought through the market, since any other
            // purchase type makes this cast throw.
            MarketItem marketItem = ((PurchaseWithMarket) purchasableItem.PurchaseType).MarketItem;
            // An empty market string falls back to the catalogue price in dollars with invariant
            // formatting, so 1234.5 shows as "$ 1,234.50".
            if (!string.IsNullOrEmpty(marketItem.MarketPriceAndCurrency))
            {
                // price in correct currency
                itemPriceText.text = marketItem.MarketPriceAndCurrency;
            }
            else
            {
                // no result from market: fallback to price in dollars
                itemPriceText.text = string.Format(CultureInfo.InvariantCulture, "$ {0:N2}", marketItem.Price);
            }
        }
    }

    public void CmdBuyNow()
    {
        ShopChooseItemDialog shopChooseItemDialog = transform.GetComponentInParent<ShopChooseItemDialog>();
        shopChooseItemDialog.DoBuyMarketItem(this);
    }
}
