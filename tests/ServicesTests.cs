/*
 * Checks the game's services against in-memory versions of the ad, store, PlayFab, Facebook,
 * Google Play and Android plugin libraries. These versions keep state in statics that carry over
 * between tests, so the helpers reset what each test relies on. TitleData writes the title data
 * and clears the login flag so that the next PlayFab login reads the new data. Networks picks
 * which networks can fill an ad and restarts the ad clock. Shown counts the ads shown so far on
 * each network, and the tests compare it before and after an action. Most tests end by checking
 * that Host recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using Facebook.Unity;
using GoogleMobileAds.Api;
using GooglePlayGames;
using LitJson;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.UUnit;
using Services;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ServicesTests : EngineTest
    {
        /// <summary>
        /// Every delay and time field is 0 and the call counts are 0 or 1;
        /// TitleDataSetsTheAdWeightsAndTiming raises only minimalDelaySec to 600 from this string
        /// to show a delay holding back an ad.
        /// </summary>
        const string Instant = "{\"minimalDelaySec\":0,\"afterCallsCountFirst\":0,\"afterCallsCountSuccessGame\":1,\"afterCallsCount\":1,"
            + "\"afterTimeFirst\":0,\"afterTimeSuccessGame\":0,\"afterTime\":0}";

        // Ends the PlayFab login that an earlier test left (it lasts hours), so the next Login runs.
        static void LogOut() =>
            typeof(PlayFabManager).GetField("_loggedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

        // The title data that the next PlayFab login reads.
        static void TitleData(string weights, string timing)
        {
            // Sets the keys that the next login reads; the LogOut at 191 makes sure that login
            // happens.
            PlayFabClientAPI.standInTitleData["ad_services_weights"] = weights;
            PlayFabClientAPI.standInTitleData["ads_timing"] = timing;
            LogOut();
        }

        // Which networks can fill an ad (AdMob never: its answers go through the Dispatcher); ads are not bought off and
        // the ad clock restarts.
        static void Networks(bool chartboost, bool unity)
        {
            // Taking the no-ads product keeps no-ads mode off, so ads can be shown.
            StoreInventory.TakeItem(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
            InterstitialAd.standInNoFill = true;
            Chartboost.standInNoFill = !chartboost;
            Advertisement.standInNoFill = !unity;
            // When Chartboost is turned off, any interstitial it still holds from earlier is shown
            // and used up here, so it cannot fill the test's ad.
            while (!chartboost && Chartboost.hasInterstitial(CBLocation.Default))
            {
                Chartboost.showInterstitial(CBLocation.Default);
            }
            // Restarting the clock makes ad timing start from now, so time gates from earlier
            // tests have no effect.
            AfterPlayActionsManager.SetLastAdShownNow();
        }

        /// <summary>
        /// The counts only grow, so tests compare them against a snapshot taken earlier.
        /// </summary>
        static (int admob, int chartboost, int unity) Shown() =>
            (InterstitialAd.standInShown.Count, Chartboost.standInShown.Count, Advertisement.standInShownZones.Count);

        static void SetStars(int perLevel)
        {
            // With 3 stars per level, the six levels add up to 18 stars.
            foreach (var level in new[] { "001", "002", "003", "004", "005", "006" })
            {
                PlayerProgressData.data.FoceLevelInfo(level).starsCount = perLevel;
            }
        }

        // Plays level 1 without input until the view rolls past the cursor and the game over panel shows.
        static LevelGameOverPanel PlayToGameOver()
        {
            Scenes.PlayLevel("001");
            // Gives up after 1200 steps; the method then returns null and the test fails where it
            // uses the panel.
            for (var i = 0; i < 1200 && Scenes.Find<LevelGameOverPanel>() == null; i++)
            {
                Host.Step();
            }
            return Scenes.Find<LevelGameOverPanel>();
        }

        /// <summary>
        /// Parses the body of the most recent post with this action; Last throws
        /// InvalidOperationException if there is none.
        /// </summary>
        static JsonData Post(string action) => JsonMapper.ToObject(StatsServer.posts.Last(p => p.action == action).body);

        [Fact]
        public void AfterALostLevelOneInterstitialShowsAndThenTheMapOpens()
        {
            TitleData("{\"chartboost\":1}", Instant);
            Networks(true, false);
            var panel = PlayToGameOver();
            var (before, maps) = (Shown(), 0);
            // Registered after PlayToGameOver, whose Scenes.Load puts back the plain builder; the
            // wrapper counts how many times the map scene is built.
            Host.RegisterScene("ProgressPath", () => { maps++; Scenes.ProgressPath(); });

            Press(panel, "MainMenuButton");
            Host.Run(3);

            // The menu press shows exactly one more Chartboost ad, no other network's count
            // changes, and the map is built once.
            Assert.Equal(((before.admob, before.chartboost + 1, before.unity), 1), (Shown(), maps));
            Assert.Equal("ProgressPath", SceneManager.GetActiveScene().name);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheAfterPlayActionRunsOnceWhicheverWayTheAdGoes()
        {
            TitleData("{\"chartboost\":1,\"unityads\":1}", Instant);
            Networks(true, false);
            Scenes.Load("Intro");
            SetStars(3);
            var runs = 0;
            // The third argument is the action that must run exactly once per call, whatever the
            // ad does.
            Action play = () => AfterPlayActionsManager.DoAfterPlayActions(false, false, () => runs++);

            // Chartboost answers both close and dismiss; Unity Ads answers before Show returns.
            var before = Shown();
            play();
            Host.Run(3);
            // Host.Run(3) gives Chartboost time to send both of its answers, and runs is still 1.
            Assert.Equal((1, before.chartboost + 1), (runs, Shown().chartboost));
            Networks(false, true);
            play();
            Assert.Equal((2, before.unity + 1, false), (runs, Shown().unity, RateTheAppRequestDialog.showDialogRequested));

            // No ad: the action runs at once, and more than 15 stars ask for a rating unless one was shown before.
            Networks(false, false);
            before = Shown();
            play();
            Assert.Equal((3, true), (runs, RateTheAppRequestDialog.showDialogRequested));
            // Dropping level 006 to zero leaves 5 × 3 = 15 stars, which is not more than 15, so no
            // rating is requested.
            PlayerProgressData.data.FoceLevelInfo("006").starsCount = 0;
            play();
            Assert.False(RateTheAppRequestDialog.showDialogRequested);
            SetStars(3);
            // Restores 18 stars but marks the rating dialog as already shown, which also
            // suppresses the request.
            PlayerPrefs.SetInt("RateTheApp.DialogShown", 1);
            play();
            Assert.False(RateTheAppRequestDialog.showDialogRequested);
            // The three plays with no ad leave every network's count where it was at 271.
            Assert.Equal((5, before), (runs, Shown()));

            // No-ads mode: nothing is shown although Unity Ads has an ad ready.
            Networks(false, true);
            // Giving the no-ads product turns ads off even though Unity Ads can fill at this
            // point.
            StoreInventory.GiveItem(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
            play();
            Assert.Equal((6, before), (runs, Shown()));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void AnAdMobAdThatFailedToLoadIsRequestedAgain()
        {
            // AdMob answers through the Dispatcher, which ended with an earlier test's objects: start it again.
            typeof(DispatcherInitialize).GetField("_isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            DispatcherInitialize.Init();
            TitleData("{\"admob\":1}", Instant);
            Networks(false, false);
            Scenes.Load("Intro");
            // An ad that an earlier test left loaded is shown first.
            AdsManager.InterstitialAdShow(null, null);
            // With AdMob set to never fill, the next show finds no ad and returns false.
            Host.Run(2);
            Assert.False(AdsManager.InterstitialAdShow(null, null));
            Host.Run(2);

            // No request is made by the test after this; the successful show at 308 relies on the
            // game having requested again after the failed load.
            InterstitialAd.standInNoFill = false;
            var before = Shown();
            Assert.True(AdsManager.InterstitialAdShow(null, null));
            Assert.Equal(before.admob + 1, Shown().admob);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TitleDataSetsTheAdWeightsAndTiming()
        {
            var runs = 0;
            // Each play logs in, which reads the current title data, restarts the ad clock, runs
            // the after-play actions, and returns the Chartboost and Unity Ads shown counts plus
            // the running total of runs.
            Func<(int, int, int)> play = () =>
            {
                PlayFabManager.Login();
                AfterPlayActionsManager.SetLastAdShownNow();
                var before = Shown();
                AfterPlayActionsManager.DoAfterPlayActions(true, false, () => runs++);
                return (Shown().chartboost - before.chartboost, Shown().unity - before.unity, runs);
            };
            Networks(true, true);
            TitleData("{\"unityads\":1}", Instant);
            Scenes.Load("Intro");

            // A weight only on unityads shows one Unity ad, and the weights JSON is kept in
            // PlayerPrefs.
            Assert.Equal((0, 1, 1), play());
            Assert.Equal("{\"unityads\":1}", PlayerPrefs.GetString("ad_services_weights"));
            // Chartboost now has the weight, but the 600-second minimal delay blocks it because
            // play has just restarted the ad clock, giving (0, 0, 2).
            TitleData("{\"chartboost\":2.5}", Instant.Replace("\"minimalDelaySec\":0", "\"minimalDelaySec\":600"));
            Assert.Equal((0, 0, 2), play());
            // Bad data keeps what the last good data set.
            TitleData("{bad", Instant);
            // The unreadable weights keep Chartboost from 331, and the timing is back at Instant,
            // so one Chartboost ad shows.
            Assert.Equal((1, 0, 3), play());
            TitleData("{\"unityads\":1}", "{bad");
            // Good weights switch the choice to Unity Ads, while the unreadable timing keeps
            // Instant, which was stored at 334.
            Assert.Equal((0, 1, 4), play());
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheStartLogsInToPlayFabAndOnlyThenSendsUpdates()
        {
            // Three updates that need a PlayFab login before any of them can be sent.
            Action send = () =>
            {
                PlayFabManager.SetCoinsBalance(120);
                PlayFabManager.LinkFacebookAccount("token-1");
                PlayFabManager.SetUserFacebookInfo("ann@mail.example", "Ann", "");
            };
            LogOut();
            FB.standInSignedInUserId = null;
            PlayFabClientAPI.standInRequests.Clear();
            StatsServer.posts.Clear();
            send();
            // While logged out, nothing is queued for PlayFab.
            Assert.Empty(PlayFabClientAPI.standInRequests);

            Scenes.Load("Intro");
            // The account is looked up under the device's unique identifier, which shows that the
            // login used the device.
            var (id, info) = (PlayFabClientAPI.standInAccounts[SystemInfo.deviceUniqueIdentifier], Post("update-player-info"));
            Assert.Equal((id, id, true), (PlayFabManager.playFabId, (string)info["playFabId"], (bool)info["isLoginEvent"]));
            // With no Facebook user signed in, fbClientId is sent as null.
            Assert.Null(info["fbClientId"]);

            PlayFabClientAPI.standInRequests.Clear();
            send();
            var requests = PlayFabClientAPI.standInRequests;
            // The requests come in the order that send made them: cloud script, Facebook link,
            // user data, then display name.
            var script = Assert.IsType<RunCloudScriptRequest>(requests[0]);
            // The coin balance of 120 is sent through the writeBalances cloud script as a single
            // coins entry.
            Assert.Equal(("writeBalances", "{\"balances\":[{\"itemId\":\"coins\",\"amount\":120}]}"), (script.ActionId, script.ParamsEncoded));
            Assert.Equal("token-1", Assert.IsType<LinkFacebookAccountRequest>(requests[1]).AccessToken);
            Assert.Equal("ann@mail.example", Assert.IsType<UpdateUserDataRequest>(requests[2]).Data["FacebookEmail"]);
            Assert.Equal("Ann", Assert.IsType<UpdateUserTitleDisplayNameRequest>(requests[3]).DisplayName);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void ALostLevelPostsItsStatsAndTheRankingDialogItsTags()
        {
            StatsServer.posts.Clear();
            // With no level played, nothing is posted.
            GameServicesManager.SendLevelEndStats();
            Assert.Empty(StatsServer.posts);
            PlayToGameOver();
            var level = LevelPlayScript.instance.levelCurrent;

            var end = StatsServer.posts.Single(p => p.action == "add-level-end-stats").body;
            // A level lost with no input reports 0 stars, score 0 and RollOut as the end reason.
            Assert.Contains("\"levelId\":\"1\",\"levelFile\":\"001\",\"starsCount\":0,\"score\":0,\"gameEndReason\":\"RollOut\"", end);
            Assert.Contains("\"deviceId\":\"" + SystemInfo.deviceUniqueIdentifier + "\"", end);
            var dialog = GlobalManager.instance.ShowDialog<LevelRankingDialogTags>(d => d.InitDialog(level));
            foreach (var tag in dialog.tagToggles)
            {
                // Turns on only the Hard and Fun toggles, so the tags are sent in that order.
                tag.isOn = tag.name == "Hard" || tag.name == "Fun";
            }
            Press(dialog, "SendButton");
            // Two direct sends: one with numeric difficulty and quality, and one with an empty tag
            // list.
            GlobalManager.instance.StartCoroutine(GameServicesManager.SendRankingDataToServer(4, 2));
            GlobalManager.instance.StartCoroutine(GameServicesManager.SendRankingDataToServer(new string[0]));
            Host.Run(2);

            var rankings = StatsServer.posts.Where(p => p.action == "add-level-ranking").Select(p => p.body).ToList();
            // The three ranking posts arrive in the order they were started: dialog tags, numbers,
            // then empty tags.
            Assert.Equal(3, rankings.Count);
            Assert.Contains("\"levelFile\":\"001\"", rankings[0]);
            Assert.Contains("\"tags\":[\"Hard\",\"Fun\"]", rankings[0]);
            Assert.Contains("\"difficulty\":4,\"quality\":2", rankings[1]);
            Assert.EndsWith("\"tags\":[]}", rankings[2]);
            GameServicesManager.SendPlayerStatsInfo();
            var stats = Post("update-player-info");
            Assert.Equal((PlayerAchievementsManager.data.counters.Count, PlayFabManager.playFabId), (stats["stats"]["counters"].Count, (string)stats["playFabId"]));
            // A plain stats post has no isLoginEvent key, unlike the login post checked in the
            // PlayFab test.
            Assert.False(stats.Keys.Contains("isLoginEvent"));
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheInviteDialogSignsInToFacebookAndSendsTheInvite()
        {
            FB.standInSignedInUserId = null;
            FB.standInAppRequests.Clear();
            Scenes.Load("Intro");
            var dialog = GlobalManager.instance.ShowDialog<FacebookInviteDialog>(null);
            PlayFabClientAPI.standInRequests.Clear();

            // With no Facebook user, the press fails to sign in and sends nothing. The achievement
            // stays unreached and the dialog stays open.
            Press(dialog, "InviteButton");
            Assert.Null(AccessToken.CurrentAccessToken);
            Assert.Empty(FB.standInAppRequests);
            Assert.Empty(PlayFabClientAPI.standInRequests);
            Assert.False(PlayerAchievementsManager.IsReached(AchievementDefinition.cAchievementFacebookLogin));
            Assert.Equal(1, GlobalManager.instance.generalInterfaceCanvas.activeDialogsCount);

            FB.standInSignedInUserId = "fb-7";
            // Once a user can sign in, one press signs in, sends that user's email and name to
            // PlayFab, sends a localized invite, reaches both achievements and closes the dialog.
            Press(dialog, "InviteButton");
            Assert.True(PlayerAchievementsManager.IsReached(AchievementDefinition.cAchievementFacebookLogin));
            Assert.Equal("fb-7@stand-in.example", PlayFabClientAPI.standInRequests.OfType<UpdateUserDataRequest>().Single().Data["FacebookEmail"]);
            Assert.Equal("Stand-in User", PlayFabClientAPI.standInRequests.OfType<UpdateUserTitleDisplayNameRequest>().Single().DisplayName);
            Assert.Equal((GlobalManager.Localization.GetText("FacebookInviteTitle"), GlobalManager.Localization.GetText("FacebookInviteMessage")),
                FB.standInAppRequests.Single());
            Assert.True(PlayerAchievementsManager.IsReached(AchievementDefinition.cAchievementFacebookInvite));
            Assert.Equal(0, GlobalManager.instance.generalInterfaceCanvas.activeDialogsCount);
            GameServicesManager.SendPlayerLoginInfo();
            var info = Post("update-player-info");
            Assert.Equal(("fb-7", AccessToken.CurrentAccessToken.TokenString), ((string)info["fbClientId"], (string)info["fbAccessToken"]));
            // Clears the signed-in user so later tests start signed out.
            FB.standInSignedInUserId = null;
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheGooglePlayButtonSignsInThenShowsTheLeaderboard()
        {
            Scenes.Load("ProgressPath");
            Host.Run(2);
            var button = new GameObject("GooglePlayButton").AddComponent<GooglePlayServiceButton>();
            var shows = PlayGamesPlatform.standInLeaderboardUIShows;

            // A failed sign-in leaves the player unauthenticated and shows no leaderboard.
            PlayGamesPlatform.standInSignInSucceeds = false;
            button.DoAction();
            Assert.Equal((false, shows), (SocialManager.IsAuthenticated(), PlayGamesPlatform.standInLeaderboardUIShows));
            PlayGamesPlatform.standInSignInSucceeds = true;
            button.DoAction();
            Assert.Equal((true, shows + 1), (SocialManager.IsAuthenticated(), PlayGamesPlatform.standInLeaderboardUIShows));
            // Puts the sign-in result back to failing for later tests.
            PlayGamesPlatform.standInSignInSucceeds = false;
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void TheToastGoesToThePluginOnTheUiThread()
        {
            AndroidJavaObject.standInCalls.Clear();
            UnityToastExample.ShowToast();

            var (calls, activity, plugin) = (AndroidJavaObject.standInCalls, "com.unity3d.player.UnityPlayer.currentActivity",
                "elralor.csgameplugin.ToastExample.instance()");
            Assert.Contains(calls, c => c.target == "com.unity3d.player.UnityPlayer" && c.member == "currentActivity");
            Assert.Contains(calls, c => c.target == plugin && c.member == "setContext" && c.args[0] is AndroidJavaObject);
            // The message must be the call recorded right after runOnUiThread, which shows that it
            // is made inside the runnable passed to the UI thread.
            var ui = calls.FindIndex(c => c.target == activity && c.member == "runOnUiThread" && c.args[0] is AndroidJavaRunnable);
            var message = calls.FindIndex(c => c.target == plugin && c.member == "showMessage");
            Assert.True(ui >= 0 && message == ui + 1);
            Assert.Equal("This is a Toast message from Calnerex", calls[message].args[0]);
        }

        /// <summary>
        /// Static so that the test can read it from RunnerCases instances, which the runner
        /// creates.
        /// </summary>
        static int _runnerCalls;

        /// <summary>
        /// One case passes, one is skipped and one fails; each raises _runnerCalls before it
        /// finishes.
        /// </summary>
        class RunnerCases : UUnitTestCase
        {
            [UUnitTest] void Passes() { _runnerCalls++; }
            [UUnitTest] void IsSkipped() { _runnerCalls++; throw new UUnitSkipException(); }
            [UUnitTest] void Fails() { _runnerCalls++; throw new InvalidOperationException("broken"); }
        }

        [Fact]
        public void TheIncrementalRunnerRunsOneTestPerFrameAndLogsTheSummary()
        {
            _runnerCalls = 0;
            var runner = new GameObject("Runner").AddComponent<UnityIncrementalTestRunner>();
            var (log, console) = (new StringWriter(), Console.Out);
            // Console output is redirected to catch the runner's summary and is put back in
            // finally so that later tests write normally.
            Console.SetOut(log);
            try
            {
                for (var frame = 1; frame <= 3; frame++)
                {
                    Host.Step();
                    // Each frame runs exactly one case, so after frame n the counter equals n.
                    Assert.Equal(frame, _runnerCalls);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("3 tests run, 1 passed, 1 failed, 1 skipped\nFAILED Tests.ServicesTests+RunnerCases.Fails: InvalidOperationException: broken",
                log.ToString());
            // Unity's == reports a destroyed object as null, so this checks that the runner
            // removed itself after the summary.
            Assert.True(runner == null);
            Assert.Empty(Host.exceptions);
        }
    }
}
