/*
 * Shop popup that logs a Shop screen view on start; choosing a market item buys it by its store id
 * and closes the popup.
 */
using Soomla.Store;

public class ShopChooseItemDialog : PopupDialogBase
{
    protected void Start()
    {
        GlobalManager.AnalyticsLogScreen("Shop", null);
    }

    public void CmdOk()
    {
        CmdClose();
    }

    public void DoBuyMarketItem(ShopMarketItemScript itemScript)
    {
        StoreInventory.BuyItem(StoreShopItemHelper.GetShopItemId(itemScript.storeShopItem));
        CmdClose();
    }
}
