/*
 * Checks the start of the game from the Intro scene: the services it starts, how one analytics
 * call reaches every analytics library, and the choice of localization language. The first test
 * wraps the WWW request handler to count pings and restores the original handler even if loading
 * throws.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void IntroStartsTheServicesAndStopsAtTheExpiredPanel()
        {
            var pings = 0;
            var answer = WWW.handler;
            WWW.handler = (url, body) =>
            {
                // Counts only requests whose URL ends with /info, and still passes every request
                // on to the original handler.
                if (url.EndsWith("/info"))
                {
                    pings++;
                }
                return answer(url, body);
            };
            try
            {
                Scenes.Load("Intro");
                // 120 frames give the start time to reach the expired panel.
                Host.Run(120);
            }
            finally
            {
                WWW.handler = answer;
            }

            // A single GlobalManager shows that the start made no duplicate.
            Assert.Single(Object.FindObjectsOfType<GlobalManager>());
            // The login lasts for hours, so an earlier test may have made it.
            Assert.True(Services.PlayFabManager.loggedIn);
            Assert.NotNull(Services.PlayFabManager.playFabId);
            Assert.Equal(1, pings);
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);
            var intro = Scenes.Find<IntroScript>();
            Assert.True(intro.expiredPanel.gameObject.activeSelf);
            Assert.Equal("Tester build - Expired", intro.versionText.text);
            Assert.Empty(Host.exceptions);
        }

        [Fact]
        public void AnalyticsCallsReachEveryService()
        {
            Scenes.Load("Intro");
            GoogleAnalyticsV3.standInHits.Clear();
            GameAnalytics.standInCalls.Clear();
            Flurry.Flurry.standInCalls.Clear();
            UnityEngine.Analytics.Analytics.standInCalls.Clear();

            // A level failure with its path, ids and numbers; the checks below follow how each
            // library receives it.
            GlobalManager.AnalyticsLogEventProgress(LevelProgressStatus.Fail, "retry", "World/Level_21", "21", "7", 5430, 2, 12, 3);
            GlobalManager.AnalyticsLogScreen("LevelPlay_3", "Level_21");
            GlobalManager.AnalyticsDesignEvent("Player", "touch", "", 0);

            var progress = GoogleAnalyticsV3.standInHits[0].standInValues;
            Assert.Equal("LevelPlay", progress["eventCategory"]);
            Assert.Equal("Fail", progress["eventAction"]);
            Assert.Equal("5430", progress["customMetric2"]);
            Assert.Equal("World/Level_21", progress["customDimension1"]);
            // GameAnalytics receives the path with '-' where the input had '/'.
            Assert.Contains(GameAnalytics.standInCalls, c => c.method == "NewProgressionEvent" && (string)c.args[1] == "World-Level_21");
            Assert.Contains(GameAnalytics.standInCalls, c => c.method == "NewDesignEvent" && (string)c.args[0] == "Screen:LevelPlay_3:Level_21");
            Assert.Contains(UnityEngine.Analytics.Analytics.standInCalls, c => c.method == "CustomEvent" && (string)c.args[0] == "levelFail");
            Assert.Contains(Flurry.Flurry.standInCalls, c => c.method == "LogEvent" && (string)c.args[0] == "LevelPlay_Fail");
            // A zero design value is not sent to Google Analytics.
            Assert.False(GoogleAnalyticsV3.standInHits.Last().standInValues.ContainsKey("eventValue"));
        }

        [Fact]
        public void LocalizationFollowsTheSystemLanguage()
        {
            // The language must be set before the load, which is when the localization is read.
            Host.SetSystemLanguage(SystemLanguage.Polish);
            Scenes.Load("Intro");
            Assert.Equal("Wyjście", GlobalManager.Localization.GetText("AppExitConfirmDialogTitle"));
            Assert.Equal("Turbo speed!", GlobalManager.Localization.GetText("ModificatorTurboSpeed"));
            // A key with no entry comes back as the key itself.
            Assert.Equal("NoSuchKey", GlobalManager.Localization.GetText("NoSuchKey"));
        }
    }
}
