// Stand-in for the Soomla Store SDK (outside billing library, not available here): the virtual items
// that StoreAssets registers (currency, coin packs, single-use and lifetime goods, categories).
using System.Collections.Generic;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string Name { get; }

        public string Description { get; }

        public string ItemId { get; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Consumable good: its balance counts how many are owned.
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Bought once and kept: its balance is only ever 0 or 1.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Giving one pack gives CurrencyAmount of the currency CurrencyItemId; a pack has no balance of its own.
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        internal int CurrencyAmount { get; }

        internal string CurrencyItemId { get; }
    }

    // The project only builds categories for registration; nothing reads them back.
    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds)
        {
        }
    }
}
