// Stand-in for the Soomla Store SDK (outside billing library, not available here): the store events
// the game subscribes to, raised by the stand-in store when balances change, purchases complete and
// a restore finishes.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        // (currency, new balance, amount added; negative when taken)
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

        // (item, payload, extra market info)
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;

        // (item, payload)
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;

        // (success)
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void RaiseCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
        {
            OnCurrencyBalanceChanged?.Invoke(currency, balance, amountAdded);
        }

        internal static void RaiseMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
        {
            OnMarketPurchase?.Invoke(item, payload, extra);
        }

        internal static void RaiseItemPurchased(PurchasableVirtualItem item, string payload)
        {
            OnItemPurchased?.Invoke(item, payload);
        }

        internal static void RaiseRestoreTransactionsFinished(bool success)
        {
            OnRestoreTransactionsFinished?.Invoke(success);
        }
    }
}
