// Stand-in for the Soomla Store SDK (outside billing library, not available here): the store
// start-up (SoomlaStore), the asset list the game hands it (IStoreAssets) and the item lookup
// (StoreInfo). Nothing was ever bought with real money here, so restoring transactions restores nothing.
using System.Collections.Generic;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();

        VirtualCurrency[] GetCurrencies();

        VirtualGood[] GetGoods();

        VirtualCurrencyPack[] GetCurrencyPacks();

        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        // Registers the currencies, goods and packs; balances are not touched (an unknown balance is 0).
        // A second call is ignored, as the assets are already registered.
        public static void Initialize(IStoreAssets storeAssets)
        {
            if (Initialized)
            {
                return;
            }
            StoreInfo.Register(storeAssets);
            Initialized = true;
        }

        public static void RestoreTransactions()
        {
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }
    }

    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> itemsByItemId = new Dictionary<string, VirtualItem>();
        private static readonly Dictionary<string, PurchasableVirtualItem> itemsByProductId =
            new Dictionary<string, PurchasableVirtualItem>();

        // Returns null when no registered item is sold under that market product id.
        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            PurchasableVirtualItem item;
            return itemsByProductId.TryGetValue(productId, out item) ? item : null;
        }

        internal static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            return itemsByItemId.TryGetValue(itemId, out item) ? item : null;
        }

        internal static void Register(IStoreAssets storeAssets)
        {
            foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
            {
                itemsByItemId[currency.ItemId] = currency;
            }
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                RegisterPurchasable(good);
            }
            foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
            {
                RegisterPurchasable(pack);
            }
        }

        private static void RegisterPurchasable(PurchasableVirtualItem item)
        {
            itemsByItemId[item.ItemId] = item;
            PurchaseWithMarket withMarket = item.PurchaseType as PurchaseWithMarket;
            if (withMarket != null)
            {
                itemsByProductId[withMarket.MarketItem.ProductId] = item;
            }
        }
    }
}
