/*
 * Checks the coin store: granting and spending coins, buying boosters, paid purchases, the shop
 * list, and restoring purchases. AddShopCanvas builds a minimal shop strip in code and steps one
 * frame so that it shows the balance. The tests use SetBalance and Balance to fix and read store
 * amounts, and Host.Run(30) after a button press so that dialogs can open or close. Paid purchases
 * succeed only while SoomlaStandInTestSwitch.marketPurchasesSucceed is true, and each test that
 * sets it puts it back in finally.
 */
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using Services;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests : EngineTest
    {
        const string Coins = StoreAssets.CALNEREX_CURRENCY_ITEM_ID;

        static int Balance(string itemId)
        {
            return StoreInventory.GetItemBalance(itemId);
        }

        /// <summary>
        /// Returns 0 when the earned_coins counter does not exist yet.
        /// </summary>
        static int EarnedCoins()
        {
            var counter = PlayerAchievementsManager.data.counters.FirstOrDefault(c => c.counterId == "earned_coins");
            return counter == null ? 0 : counter.count;
        }

        // The shop strip a scene would hold (none ships in the scene set-ups): balance, add-coins button, a shield booster.
        static ShopCanvas AddShopCanvas()
        {
            var go = new GameObject("ShopCanvas", typeof(RectTransform));
            // The object stays inactive while its fields are set, so ShopCanvas and the booster
            // wake at 637 with their references in place.
            go.SetActive(false);
            var shop = go.AddComponent<ShopCanvas>();
            shop.coinsBalanceText = Child<Text>(go, "Coins");
            shop.addCoinsButton = Child<Button>(go, "AddCoins");
            var booster = Child<ShopBoosterScript>(go, "Shield");
            booster.gameObject.AddComponent<Button>();
            booster.boosterType = BoosterType.Shield;
            booster.countText = Child<Text>(booster.gameObject, "Count");
            booster.countPoint = Child<Image>(booster.gameObject, "Point");
            booster.boosterImage = Child<Image>(booster.gameObject, "Image");
            booster.boosterImage.sprite = new Sprite { name = "shield" };
            go.SetActive(true);
            // One frame lets the shop write the balance and booster count that the tests read.
            Host.Step();
            return shop;
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            // false keeps the child's local layout rather than its world position.
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        static ShopMarketItemScript MarketItem(ShopChooseItemDialog dialog, StoreShopItem item)
        {
            // Includes inactive items; First throws InvalidOperationException if no item matches.
            return dialog.GetComponentsInChildren<ShopMarketItemScript>(true).First(i => i.storeShopItem == item);
        }

        [Fact]
        public void TheRunningGameStartsTheStoreOnce()
        {
            // The stand-in store is static: undo an earlier test's start so this start is the one seen.
            typeof(SoomlaStore).GetProperty("Initialized").SetValue(null, false);
            foreach (var e in new[] { "OnCurrencyBalanceChanged", "OnMarketPurchase", "OnItemPurchased", "OnRestoreTransactionsFinished" })
            {
                // Clears the static event delegates, so handlers from an earlier start cannot fire
                // again alongside the new ones.
                typeof(StoreEvents).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }

            Scenes.Load("Intro");
            Assert.True(SoomlaStore.Initialized);
            Scenes.Load("ProgressPath");
            GameAnalytics.standInCalls.Clear();
            StoreInventory.GiveItem(Coins, 50);
            StoreInventory.TakeItem(Coins, 20);

            var resources = GameAnalytics.standInCalls.Where(c => c.method == "NewResourceEvent").ToList();
            Assert.Equal(2, resources.Count);
            // Giving 50 coins logs a Source event and taking 20 logs a Sink event, in that order.
            Assert.Equal(GAResourceFlowType.Source, resources[0].args[0]);
            Assert.Equal(GAResourceFlowType.Sink, resources[1].args[0]);
            Assert.Equal(20f, resources[1].args[2]);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CoinGrantsRaiseTheBalanceAndCountEarnedCoins()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 0);

            StoreHelper.AddCoinsAfterLevelDone(400, "001");
            StoreHelper.AddCoinsAfterDoubleReward(400, "001");
            // 400 + 400 = 800 raises both the balance and the earned count.
            Assert.Equal(800, Balance(Coins));
            Assert.Equal(800, EarnedCoins());
            Assert.False(PlayerAchievementsManager.IsReached("earned_coins_1000"));
            // The counted 200 brings the earned count to 1000, which reaches earned_coins_1000.
            StoreHelper.AddCoinsRewardAfterAction("Video", 200, true);
            Assert.True(PlayerAchievementsManager.IsReached("earned_coins_1000"));
            // A reward that is not counted raises only the balance.
            StoreHelper.AddCoinsRewardAfterAction("Achievement", 50, false);
            Assert.Equal(1050, Balance(Coins));
            // The uncounted 50 raises the balance to 1050 and leaves the earned count at 1000.
            Assert.Equal(1000, EarnedCoins());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void BoosterIsBoughtWithEnoughCoinsAndRefusedWithTooFew()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 200);
            SetBalance(StoreAssets.BOOSTER_SHIELD_ITEM_ID, 0);
            var shop = AddShopCanvas();
            var booster = shop.GetComponentInChildren<ShopBoosterScript>();
            Assert.Equal("200", shop.coinsBalanceText.text.Trim());
            // A zero booster count is shown as "+".
            Assert.Equal("+", booster.countText.text);

            booster.GetComponent<Button>().onClick.Invoke();
            Host.Run(30);
            var dialog = Scenes.Find<ShopAddBoosterDialog>();
            Assert.Equal("shield", dialog.boosterSymbolImage.sprite.name);
            Assert.True(dialog.addBoosterPanel.gameObject.activeSelf);
            Assert.False(dialog.notEnoughCoinsPanel.gameObject.activeSelf);
            dialog.plusButton.onClick.Invoke();
            dialog.plusButton.onClick.Invoke();
            // The dialog ends at 180 coins for the two shields bought below, which leaves 20 of
            // the 200, and the plus button is then disabled.
            Assert.Equal("180", dialog.coinsAmountText.text);
            Assert.False(dialog.plusButton.interactable);
            dialog.addBoosterButton.onClick.Invoke();
            Host.Run(30);
            // The dialog closed itself after the purchase.
            Assert.True(dialog == null);
            Assert.Equal(20, Balance(Coins));
            Assert.Equal(2, Balance(StoreAssets.BOOSTER_SHIELD_ITEM_ID));
            Assert.True(PlayerAchievementsManager.IsReached("booster_buy"));
            Assert.Equal("20", shop.coinsBalanceText.text.Trim());
            Assert.Equal("2", booster.countText.text);

            // Too few coins: the not-enough panel, whose button leads to the coin shop; nothing changes.
            SetBalance(StoreAssets.BOOSTER_TIME_ANOMALY_ITEM_ID, 0);
            // With only 20 coins left, the Time Anomaly dialog opens on its not-enough panel.
            var poor = GlobalManager.instance.ShowDialog<ShopAddBoosterDialog>(d => d.Init(BoosterType.TimeAnomaly, null));
            Host.Run(30);
            Assert.False(poor.addBoosterPanel.gameObject.activeSelf);
            Assert.True(poor.notEnoughCoinsPanel.gameObject.activeSelf);
            poor.addCoinsButton.onClick.Invoke();
            Host.Run(30);
            // The add-coins button closes this dialog and opens the coin shop, and neither balance
            // changes.
            Assert.True(poor == null);
            Assert.NotNull(Scenes.Find<ShopChooseItemDialog>());
            Assert.Equal(20, Balance(Coins));
            Assert.Equal(0, Balance(StoreAssets.BOOSTER_TIME_ANOMALY_ITEM_ID));

            // A balance of exactly one price offers the purchase.
            SetBalance(Coins, StoreAssets.BOOSTER_SHIELD_PRICE);
            var exact = GlobalManager.instance.ShowDialog<ShopAddBoosterDialog>(d => d.Init(BoosterType.Shield, null));
            // Checked straight after ShowDialog, so the panel is chosen when the dialog opens.
            Assert.True(exact.addBoosterPanel.gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void CoinPacksAndNoAdsArePaidOnlyWhenTheBillingSaysSo()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 10);
            SetBalance(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 0);
            var shop = AddShopCanvas();
            GameAnalytics.standInCalls.Clear();
            PlayFabClientAPI.standInRequests.Clear();

            shop.addCoinsButton.onClick.Invoke();
            Host.Run(30);
            var dialog = Scenes.Find<ShopChooseItemDialog>();
            // While the switch is off, the bronze bag and no-ads purchases both fail. Coins stay
            // at 10, ads stay on, and no business event or PlayFab user data is sent.
            MarketItem(dialog, StoreShopItem.CoinsBagBronze).buyButton.onClick.Invoke();
            Host.Run(30);
            Assert.True(dialog == null);
            shop.addCoinsButton.onClick.Invoke();
            Host.Run(30);
            MarketItem(Scenes.Find<ShopChooseItemDialog>(), StoreShopItem.NoAds).buyButton.onClick.Invoke();
            Host.Run(30);
            Assert.Equal(10, Balance(Coins));
            Assert.False(AdsManager.noAdsModeEnabled);
            Assert.DoesNotContain(GameAnalytics.standInCalls, c => c.method == "NewBusinessEvent");
            Assert.Empty(PlayFabClientAPI.standInRequests.OfType<UpdateUserDataRequest>());

            SoomlaStandInTestSwitch.marketPurchasesSucceed = true;
            try
            {
                shop.addCoinsButton.onClick.Invoke();
                Host.Run(30);
                MarketItem(Scenes.Find<ShopChooseItemDialog>(), StoreShopItem.CoinsBagSilver).buyButton.onClick.Invoke();
                Host.Run(30);
                shop.addCoinsButton.onClick.Invoke();
                Host.Run(30);
                MarketItem(Scenes.Find<ShopChooseItemDialog>(), StoreShopItem.NoAds).buyButton.onClick.Invoke();
                Host.Run(30);
            }
            finally
            {
                // Put back in finally so that a failure cannot leave later tests buying
                // successfully.
                SoomlaStandInTestSwitch.marketPurchasesSucceed = false;
            }
            // The silver bag and no-ads purchases take the balance from 10 to 3010.
            Assert.Equal(3010, Balance(Coins));
            // The shop shows the balance with a space as the thousands separator.
            Assert.Equal("3 010", shop.coinsBalanceText.text.Trim());
            Assert.True(AdsManager.noAdsModeEnabled);
            // Exactly one user data update marks no-ads as bought.
            Assert.Equal("true", PlayFabClientAPI.standInRequests.OfType<UpdateUserDataRequest>().Single().Data["NoAdsPurchased"]);
            Assert.Contains(GameAnalytics.standInCalls, c => c.method == "NewBusinessEvent" && (int)c.args[1] == 199 && (string)c.args[3] == "coins_bag_silver");
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ShopShowsTheStoreItemsAndAnOwnedLifetimeItem()
        {
            Scenes.Load("ProgressPath");
            SetBalance(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 0);
            var dialog = GlobalManager.instance.ShowDialog<ShopChooseItemDialog>();
            Host.Run(30);
            foreach (var item in dialog.GetComponentsInChildren<ShopMarketItemScript>(true))
            {
                // Each shown item is matched to its store entry through the product id, which is
                // how the name and description are checked.
                var stored = StoreInfo.GetPurchasableItemWithProductId(StoreShopItemHelper.GetShopItemId(item.storeShopItem));
                Assert.Equal(stored.Name, item.itemNameText.text);
                Assert.DoesNotContain("ShopProduct", item.itemNameText.text);
                // The description is compared after RichTextBoldReplace, the conversion that the
                // shop applies.
                Assert.Equal(Shared.Utility.RichTextBoldReplace(stored.Description), item.itemDescriptionText.text);
                Assert.True(item.buyButton.gameObject.activeSelf);
            }
            Assert.Equal("$ 0.99", MarketItem(dialog, StoreShopItem.CoinsBagBronze).itemPriceText.text);
            Assert.Equal("$ 4.99", MarketItem(dialog, StoreShopItem.CoinsBagGold).itemPriceText.text);
            Assert.Contains("10 000", MarketItem(dialog, StoreShopItem.CoinsBagGold).itemDescriptionText.text);
            dialog.CmdOk();
            Host.Run(30);

            // Owning the lifetime no-ads item changes only that entry: it shows the owned text and
            // hides its buy button.
            StoreInventory.GiveItem(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
            dialog = GlobalManager.instance.ShowDialog<ShopChooseItemDialog>();
            Host.Run(30);
            var noAds = MarketItem(dialog, StoreShopItem.NoAds);
            Assert.Equal(GlobalManager.Localization.GetText("ShopOwned"), noAds.itemPriceText.text);
            Assert.False(noAds.buyButton.gameObject.activeSelf);
            // Other items, such as the starters pack, can still be bought.
            Assert.True(MarketItem(dialog, StoreShopItem.StartersPack).buyButton.gameObject.activeSelf);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void RestoreFromTheSettingsDialogFinishesAndRefreshesTheShop()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 40);
            var shop = AddShopCanvas();
            Assert.Equal("40", shop.coinsBalanceText.text.Trim());
            // A balance the shop has not shown yet.
            StoreInventory.GiveItem(Coins, 5);

            var settings = GlobalManager.instance.ShowDialog<SettingsDialog>();
            Host.Run(30);
            settings.restoreTransactionButton.onClick.Invoke();
            Host.Run(30);
            Assert.Equal("45", shop.coinsBalanceText.text.Trim());
            Assert.Equal(45, Balance(Coins));
            // The restore closes the settings dialog and opens a message box with the restore
            // text.
            Assert.True(settings == null);
            Assert.Equal(GlobalManager.Localization.GetText("RestoreTransactionsProcessInitiatedMessage"), Scenes.Find<MessageBoxDialog>().messageText.text);
            Assert.Empty(Host.exceptions);
        }
    }
}
