/*
 * Wraps Soomla store calls for coin rewards and booster purchases. Each balance change is paired
 * with an analytics event and, for earnings, with an achievement counter. Initialize registers the
 * catalogue and the store event handlers once, guarded by SoomlaStore.Initialized. The handlers
 * report market and item purchases to analytics, send each currency balance change as a resource
 * event, flag the no-ads purchase and refresh an open ShopCanvas after a restore.
 */
using Soomla.Store;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store helper.
/// </summary>
public static class StoreHelper
{

    /// <summary>
    /// Adds the coins reward after action.
    /// </summary>
    /// <param name="actionName">Action name.</param>
    /// <param name="coinsAmount">Coins amount.</param>
    public static void AddCoinsRewardAfterAction(string actionName, int coinsAmount, bool incrementCounter)
    {
        StoreInventory.GiveItem(StoreAssets.CALNEREX_CURRENCY_ITEM_ID, coinsAmount);
        GlobalManager.AnalyticsEconomyIncome(coinsAmount, actionName, null);

        // Only this helper makes the earned_coins counter optional; the level and double-reward
        // helpers always increment it.
        if (incrementCounter)
            PlayerAchievementsManager.IncrementCounter("earned_coins", coinsAmount);
    }

    /// <summary>
    /// Adds the coins after level done.
    /// </summary>
    /// <param name="coinsAmount">Coins amount.</param>
    /// <param name="levelId">Level identifier.</param>
    public static void AddCoinsAfterLevelDone(int coinsAmount, string levelId)
    {
        StoreInventory.GiveItem(StoreAssets.CALNEREX_CURRENCY_ITEM_ID, coinsAmount);
        GlobalManager.AnalyticsEconomyIncome(coinsAmount, "LevelPlay", levelId);
        PlayerAchievementsManager.IncrementCounter("earned_coins", coinsAmount);
    }

    /// <summary>
    /// Adds the coins after double reward.
    /// </summary>
    /// <param name="coinsAmount">Coins amount.</param>
    /// <param name="levelId">Level identifier.</param>
    public static void AddCoinsAfterDoubleReward(int coinsAmount, string levelId)
    {
        StoreInventory.GiveItem(StoreAssets.CALNEREX_CURRENCY_ITEM_ID, coinsAmount);
        GlobalManager.AnalyticsEconomyIncome(coinsAmount, "DoubleReward", levelId);
        PlayerAchievementsManager.IncrementCounter("earned_coins", coinsAmount);
    }

    /// <summary>
    /// Buy the booster with StorAssets items.
    /// </summary>
    /// <param name="boosterType">Booster type.</param>
    /// <param name="addBoosterCount">Add booster count.</param>
    /// <param name="coinsCost">Coins cost.</param>
    public static void BuyBooster(BoosterType boosterType, int addBoosterCount, int coinsCost)
    {
        // Grants the boosters before it takes the coins, and it makes no balance check, so callers
        // must make sure the balance covers coinsCost.
        StoreInventory.GiveItem(BoosterTypeHelper.GetBoosterStoreAssetItemId(boosterType), addBoosterCount);
        StoreInventory.TakeItem(StoreAssets.CALNEREX_CURRENCY_ITEM_ID, coinsCost);
        GlobalManager.AnalyticsEconomyExpense(coinsCost, "Booster", boosterType.ToString());

        PlayerAchievementsManager.SetReached("booster_buy");
    }


    public static void Initialize()
    {
        // The guard stops the handlers from being subscribed twice when Initialize is called
        // again.
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new StoreAssets());
            StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnItemPurchased += OnItemPurchased;
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        }
    }

    private static void OnRestoreTransactionsFinished(bool success)
    {
        Debug.Log(string.Format("Soomla RestoreTransactionsFinished: Success = {0}", success));

        var shop = UnityEngine.Object.FindObjectOfType<ShopCanvas>();
        if (shop != null)
        {
            shop.RefreshBalances();
        }
    }

    private static void OnCurrencyBalanceChanged(VirtualCurrency virtualCurrency,
                                                 int balance, int amountAdded)
    {
        // A zero amountAdded counts as a sink, and the amount is sent as an absolute value, so
        // taking 90 coins reports a sink of 90.
        var flowType = amountAdded > 0 ? GameAnalyticsSDK.GAResourceFlowType.Source : GameAnalyticsSDK.GAResourceFlowType.Sink;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, virtualCurrency.ItemId, Mathf.Abs(amountAdded), "virtual_currency", virtualCurrency.ItemId);
    }

    private static void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        PurchaseWithMarket pm = (pvi.PurchaseType as PurchaseWithMarket);
        if (pm != null)
        {
            MarketItem marketItem = pm.MarketItem;
            // Starts from the catalogue price; when the market reports micros, such as 4990000,
            // the price becomes 4990000 / 1000000 = 4.99 in the market currency.
            decimal price = (decimal)(marketItem.Price);
            if (marketItem.MarketPriceMicros != 0)
            {
                price = (decimal)marketItem.MarketPriceMicros / 1000000;
            }
            GlobalManager.AnalyticsBusinessMarketPurchase(pvi.ItemId, price, marketItem.MarketCurrencyCode);

            // Only the no-ads product updates PlayFab; other market items get just the analytics
            // event.
            if (pm.MarketItem.ProductId == StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID)
            {
                Services.PlayFabManager.SetNoAdsPurchased();
            }
        }
    }

    private static void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        GlobalManager.AnalyticsBusinessItemPurchased(pvi.ItemId);
    }
}
