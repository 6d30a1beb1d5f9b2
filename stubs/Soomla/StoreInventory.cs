// Stand-in for the Soomla Store SDK (outside billing library, not available here): balances kept in
// memory per item id, purchases paid with virtual currency done for real, and market (real-money)
// purchases that are never paid unless a test turns on SoomlaStandInTestSwitch.marketPurchasesSucceed.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        // 0 for any id never given, also before SoomlaStore.Initialize.
        public static int GetItemBalance(string itemId)
        {
            int balance;
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        // Giving a pack gives its currency; a lifetime good is owned at most once.
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                GiveItem(pack.CurrencyItemId, amount * pack.CurrencyAmount);
                return;
            }
            int balance = GetItemBalance(itemId);
            if (item is LifetimeVG)
            {
                SetBalance(item, itemId, amount > 0 ? 1 : balance, amount);
            }
            else
            {
                SetBalance(item, itemId, balance + amount, amount);
            }
        }

        // The balance never goes below 0.
        public static void TakeItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                TakeItem(pack.CurrencyItemId, amount * pack.CurrencyAmount);
                return;
            }
            int balance = GetItemBalance(itemId);
            if (item is LifetimeVG)
            {
                SetBalance(item, itemId, amount > 0 ? 0 : balance, -amount);
            }
            else
            {
                SetBalance(item, itemId, Math.Max(0, balance - amount), -amount);
            }
        }

        // Market items: not paid (nothing given, no event) unless the test switch is on.
        // Virtual-currency items: the price is taken and one item given; when the balance is below the
        // price an InvalidOperationException is thrown and nothing changes (the game's own screens
        // compare GetItemBalance with the price before offering a purchase).
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (item == null)
            {
                throw new ArgumentException("Soomla stand-in: no purchasable item registered with id '" + itemId + "'.");
            }
            if (item.PurchaseType is PurchaseWithMarket)
            {
                BuyWithMarket(item);
                return;
            }
            PurchaseWithVirtualItem withVirtualItem = (PurchaseWithVirtualItem)item.PurchaseType;
            if (GetItemBalance(withVirtualItem.TargetItemId) < withVirtualItem.Amount)
            {
                throw new InvalidOperationException("Soomla stand-in: not enough '" + withVirtualItem.TargetItemId
                    + "' to buy '" + itemId + "'.");
            }
            TakeItem(withVirtualItem.TargetItemId, withVirtualItem.Amount);
            GiveItem(item.ItemId, 1);
            StoreEvents.RaiseItemPurchased(item, "");
        }

        private static void BuyWithMarket(PurchasableVirtualItem item)
        {
            if (!SoomlaStandInTestSwitch.marketPurchasesSucceed)
            {
                Console.WriteLine("Soomla stand-in: market purchase of '" + item.ItemId + "' not paid; nothing given.");
                return;
            }
            StoreEvents.RaiseMarketPurchase(item, "", new Dictionary<string, string>());
            GiveItem(item.ItemId, 1);
            StoreEvents.RaiseItemPurchased(item, "");
        }

        private static void SetBalance(VirtualItem item, string itemId, int balance, int amountAdded)
        {
            balances[itemId] = balance;
            VirtualCurrency currency = item as VirtualCurrency;
            if (currency != null)
            {
                StoreEvents.RaiseCurrencyBalanceChanged(currency, balance, amountAdded);
            }
        }
    }
}
