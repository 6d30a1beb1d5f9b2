using System.Linq;
using Facebook.Unity;
using Services;
using Shared;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AchievementTests : EngineTest
    {
        const string Coins = StoreAssets.CALNEREX_CURRENCY_ITEM_ID;

        static bool Reached(string id)
        {
            return PlayerAchievementsManager.IsReached(id);
        }

        /// <summary>
        /// Counts entries in the reached list rather than testing membership, so a duplicate entry
        /// for one id makes the count 2 and fails the once-only checks.
        /// </summary>
        static int TimesReached(string id)
        {
            return PlayerAchievementsManager.data.reached.Count(r => r == id);
        }

        /// <summary>
        /// Saves after the change so that the progress is in the stored data when the map scene is
        /// loaded next.
        /// </summary>
        static void SetStars(string levelFile, int stars)
        {
            PlayerProgressData.data.FoceLevelInfo(levelFile).starsCount = stars;
            PlayerProgressData.Save();
        }

        // Loads the map and answers the new-system announcement with Ok.
        static void OpenMapAndConfirmNewSystem()
        {
            Scenes.Load("ProgressPath");
            Host.Run(60);
            var dialog = Scenes.Find<NewSystemUnlockedDialog>();
            Assert.NotNull(dialog);
            dialog.CmdOk();
            Host.Run(60);
        }

        // The achievements button a scene would hold (none ships in the scene set-ups), with its glow effect.
        static AchievementServiceButton AddServiceButton()
        {
            // The object stays inactive until effect is assigned, so that, as in Unity, the
            // button's start-up code does not run before the field is filled.
            var go = new GameObject("AchievementServiceButton", typeof(RectTransform));
            go.SetActive(false);
            var button = go.AddComponent<AchievementServiceButton>();
            var effect = new GameObject("Effect", typeof(RectTransform));
            effect.transform.SetParent(go.transform, false);
            button.effect = effect.AddComponent<EffectTriggerUi>();
            go.SetActive(true);
            Host.Step();
            return button;
        }

        [Fact]
        public void CountersAndHashSetsReachAtTheRequiredCountAndNotBefore()
        {
            Scenes.Load("ProgressPath");
            // Play time counts seconds; its tiers are in minutes (counterCoeficient 60).
            PlayerAchievementsManager.IncrementCounter("play_time_sum", 30 * 60 - 1);
            Assert.False(Reached("game_play_time_30"));
            PlayerAchievementsManager.IncrementCounter("play_time_sum", 1);
            Assert.True(Reached("game_play_time_30"));
            Assert.False(Reached("game_play_time_90"));

            PlayerAchievementsManager.IncrementCounter("stars", 24);
            Assert.False(Reached("stars_25"));
            // The count goes 24, then 54, then 55; the final increment already lies past 25, so
            // stars_25 must not be added to the reached list a second time.
            PlayerAchievementsManager.IncrementCounter("stars", 30);
            PlayerAchievementsManager.IncrementCounter("stars", 1);
            Assert.Equal(1, TimesReached("stars_25"));
            Assert.True(Reached("stars_50"));
            Assert.False(Reached("stars_100"));

            // Tutorial0 to Tutorial5 give six distinct names, and repeating Tutorial0 adds
            // nothing; only the seventh distinct name, Tutorial6, reaches the achievement.
            for (var i = 0; i < 6; i++)
            {
                PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", "Tutorial" + i);
            }
            PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", "Tutorial0");
            Assert.False(Reached("watch_all_tutorials"));
            PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", "Tutorial6");
            Assert.True(Reached("watch_all_tutorials"));
            // Two distinct level ids, 003 and 008, make two completed bonus levels, which reaches
            // the two-level tier but not the five-level one.
            PlayerAchievementsManager.AddHashSetIdentifier("bonus_levels_completed", "003");
            Assert.False(Reached("bonus_level_2"));
            PlayerAchievementsManager.AddHashSetIdentifier("bonus_levels_completed", "008");
            Assert.True(Reached("bonus_level_2"));
            Assert.False(Reached("bonus_level_5"));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void SingleEventsAreReachedOnceHoweverOftenReported()
        {
            SetStars("001", 3);
            SetStars("002", 1);
            OpenMapAndConfirmNewSystem();
            Assert.True(Reached("first_system_unlock"));
            // Two more finished levels unlock a second system, and confirming it again still has
            // to leave first_system_unlock recorded only once.
            SetStars("004", 3);
            SetStars("005", 2);
            OpenMapAndConfirmNewSystem();

            SetBalance(Coins, 1000);
            StoreHelper.BuyBooster(BoosterType.Shield, 1, 90);
            StoreHelper.BuyBooster(BoosterType.MirrorProof, 1, 130);

            FB.standInLoginRequests.Clear();
            try
            {
                FB.standInSignedInUserId = "fb-user";
                FacebookHelper.Login(false);
                // The signed-in id is set again before the second login, so that both calls make a
                // read request, as the count of 2 below confirms.
                FB.standInSignedInUserId = "fb-user";
                FacebookHelper.Login(false);
            }
            finally
            {
                FB.standInSignedInUserId = null;
            }
            Assert.Equal(2, FB.standInLoginRequests.Count(r => r.StartsWith("read:")));
            foreach (var id in new[] { "first_system_unlock", "booster_buy", "facebook_login" })
            {
                Assert.Equal(1, TimesReached(id));
            }
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void DialogShowsClaimableAchievementsAndPaysEachOnce()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 0);
            var button = AddServiceButton();
            // The glow starts off with nothing claimable; reaching stars_25 through a count of 30
            // and booster_buy directly must switch it on.
            Assert.False(button.effect.gameObject.activeSelf);
            PlayerAchievementsManager.IncrementCounter("stars", 30);
            PlayerAchievementsManager.SetReached("booster_buy");
            Assert.True(button.effect.gameObject.activeSelf);

            button.DoAction();
            Host.Run(30);
            var dialog = Scenes.Find<AchievementsDialog>();
            var rows = dialog.itemsContainer.GetComponentsInChildren<AchievementItemScript>(true);
            Assert.Equal(AchievementDefinition.achievements.Count, rows.Length);
            // Every row must show a translated name instead of its raw key.
            Assert.DoesNotContain(rows, r => r.nameText.text == r.achievementInfo.nameKey);
            Assert.Matches("^Play for +30 minutes$", rows.Single(r => r.achievementInfo.achievementId == "game_play_time_30").nameText.text);
            var boosterBuy = rows.Single(r => r.achievementInfo.achievementId == "booster_buy");
            var stars25 = rows.Single(r => r.achievementInfo.achievementId == "stars_25");
            var stars50 = rows.Single(r => r.achievementInfo.achievementId == "stars_50");
            Assert.True(boosterBuy.claimButton.gameObject.activeSelf);
            Assert.True(stars25.claimButton.gameObject.activeSelf);
            Assert.False(stars50.claimButton.gameObject.activeSelf);
            // The text shows the raw 30 of 50, while the slider's 0.2 equals (30 − 25) / (50 −
            // 25), progress counted from the stars_25 tier.
            Assert.Equal("30 /  50", stars50.progressText.text.Trim());
            Assert.Equal(0.2f, stars50.progressSlider.value, 3);

            boosterBuy.claimButton.onClick.Invoke();
            // The balance went from 0 to 75, so booster_buy pays 75; the glow stays on because
            // stars_25 is still unclaimed.
            Assert.Equal(75, StoreInventory.GetItemBalance(Coins));
            Assert.False(boosterBuy.claimButton.gameObject.activeSelf);
            Assert.True(boosterBuy.claimedMark.gameObject.activeSelf);
            Assert.True(button.effect.gameObject.activeSelf);
            stars25.claimButton.onClick.Invoke();
            // Claiming the last reached and unclaimed achievement turns the glow off.
            Assert.False(button.effect.gameObject.activeSelf);

            // A second claim and a claim of an unreached achievement give nothing.
            boosterBuy.CmdClaim();
            stars50.CmdClaim();
            // 125 = 75 + 50 for stars_25; the repeated claim and the unreached stars_50 add
            // nothing, and claim rewards must not create an earned_coins counter.
            Assert.Equal(125, StoreInventory.GetItemBalance(Coins));
            Assert.Null(PlayerAchievementsManager.data.counters.FirstOrDefault(c => c.counterId == "earned_coins"));
            Assert.False(stars50.claimedMark.gameObject.activeSelf);
            dialog.CmdOk();
            Host.Run(30);
            // Comparing with null is true once the dialog object has been destroyed after Ok, as
            // with Unity objects.
            Assert.True(dialog == null);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void StateReadsBackAfterANewLoad()
        {
            Scenes.Load("ProgressPath");
            SetBalance(Coins, 0);
            PlayerAchievementsManager.IncrementCounter("stars", 27);
            PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", "Basics");
            PlayerAchievementsManager.AddHashSetIdentifier("tutorial_shown", "Mirror");
            PlayerAchievementsManager.SetReached("facebook_login");
            // 27 stars reached stars_25 first, so it is claimable here and pays its 50 coins;
            // facebook_login follows it in the reached order checked below.
            PlayerAchievementsManager.Claim(AchievementDefinition.achievements.First(a => a.achievementId == "stars_25"));

            PlayerAchievementsManager.Load();
            var data = PlayerAchievementsManager.data;
            Assert.Equal(27, data.counters.Single(c => c.counterId == "stars").count);
            // The identifiers are sorted before comparing, so the test does not depend on the
            // order in which the set gives them back.
            Assert.Equal(new[] { "Basics", "Mirror" }, data.hashSets.Single(h => h.hashSetId == "tutorial_shown").hashes.OrderBy(h => h));
            Assert.Equal(new[] { "stars_25", "facebook_login" }, data.reached);
            Assert.Equal(new[] { "stars_25" }, data.claimed);
            // A claimed achievement stays paid after the load.
            Assert.False(PlayerAchievementsManager.Claim(AchievementDefinition.achievements.First(a => a.achievementId == "stars_25")));
            // The balance is still the 50 from the first claim, since the claim after the load
            // returned false and paid nothing.
            Assert.Equal(50, StoreInventory.GetItemBalance(Coins));

            // Unreadable saved state starts afresh.
            SecurePlayerPrefs.SetString("player_achievements", "{broken", "Calnerex.Achievements");
            // The stored text is not valid, so the load must end with empty data and must not
            // throw.
            PlayerAchievementsManager.Load();
            Assert.Empty(PlayerAchievementsManager.data.reached);
            Assert.Empty(PlayerAchievementsManager.data.counters);
            Assert.Empty(Host.exceptions);
        }
    }
}
