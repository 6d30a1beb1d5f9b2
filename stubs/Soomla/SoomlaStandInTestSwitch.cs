// Stand-in for the Soomla Store SDK (outside billing library, not available here). This class is NOT
// part of the real SDK: it exists only in the stand-in, for tests.
namespace Soomla.Store
{
    public static class SoomlaStandInTestSwitch
    {
        // Test-only. False (the default): every real-money (PurchaseWithMarket) purchase answers
        // "not paid" and gives nothing. True: StoreInventory.BuyItem completes a market purchase,
        // raising OnMarketPurchase, giving the item (a pack gives its currency amount, a lifetime
        // good becomes owned), then raising OnItemPurchased. Only a test may set it.
        public static bool marketPurchasesSucceed;
    }
}
