// Stand-in for the Soomla Store SDK (outside billing library, not available here): how an item is
// paid for, either with real money through the market (PurchaseWithMarket + MarketItem) or with a
// virtual currency balance (PurchaseWithVirtualItem).
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        public MarketItem MarketItem { get; }
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        internal string TargetItemId { get; }

        internal int Amount { get; }
    }

    // There is no market here to answer with localized prices, so the market fields keep the values a
    // store has before the market replies: no price text (callers then show "$ " + Price), no micros
    // (callers then use Price), and the dollar currency code that Price is written in.
    public class MarketItem
    {
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string ProductId { get; }

        public double Price { get; }

        public string MarketPriceAndCurrency { get; } = "";

        public long MarketPriceMicros { get; } = 0;

        public string MarketCurrencyCode { get; } = "USD";
    }
}
