/*
 * Sends gameplay and player statistics as JSON POST requests to a game-stats web service, with one
 * path segment per action. GetJsonAfterLevelData collects the finished level's result, device,
 * currency and install data from LevelPlayScript and PlayerProgressData. The ranking and level-end
 * senders extend that data or send it as is, while the player info senders serialize small payload
 * classes instead. Every request goes through PostDataToServer, which encodes the text as UTF-8
 * and starts a WWW request. The ranking senders are coroutines that wait for the request; the
 * other senders start it and return without waiting or checking the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Common;
using Facebook.Unity;
using LitJson;
using Soomla.Store;
using UnityEngine;

namespace Services
{
    public static class GameServicesManager
    {
        public const string cUrlGameServicesScript = "https://services.game-stats.example/api/game-stats";

        /// <summary>
        /// Returns null when no level script exists or it has no current level, and every caller
        /// then sends nothing. The level's stored info is looked up by its file name to add the sum
        /// of time played on that level.
        /// </summary>
        private static JsonData GetJsonAfterLevelData()
        {
            JsonData rootJsonData = null;
            if (LevelPlayScript.instanceExists && LevelPlayScript.instance.levelCurrent != null)
            {
                ProgressPathLevel level = LevelPlayScript.instance.levelCurrent;
                PlayerProgressLevelInfo playerLevelInfo = PlayerProgressData.FindLevelInfo(level.levelFile);

                rootJsonData = new JsonData();

                rootJsonData["levelId"] = level.levelId;
                rootJsonData["levelFile"] = level.levelFile;
                rootJsonData["starsCount"] = LevelPlayScript.instance.starsCount;
                rootJsonData["score"] = LevelPlayScript.instance.score;
                rootJsonData["gameEndReason"] = LevelPlayScript.instance.gameEndReason.ToString();
                // Scroll position of the parallax camera when the game ended.
                rootJsonData["gameEndScrollPositionY"] = LevelPlayScript.instance.paralaxCameraPosition;

                var gameEndActivePointPositionData = new JsonData();
                gameEndActivePointPositionData["x"] = LevelPlayScript.instance.gameEndActivePointPosition.x;
                gameEndActivePointPositionData["y"] = LevelPlayScript.instance.gameEndActivePointPosition.y;

                rootJsonData["gameEndActivePointPosition"] = gameEndActivePointPositionData;

                rootJsonData["completeAfterPlayCount"] = LevelPlayScript.instance.endStatsPlayedCountBefore;
                rootJsonData["firstSuccess"] = LevelPlayScript.instance.endStatsFirstSuccess;

                // Each payload carries the device identifier and the app version, so server
                // records can be matched to a device and a build.
                rootJsonData["deviceId"] = SystemInfo.deviceUniqueIdentifier;
                rootJsonData["levelPlayedSeconds"] = LevelPlayScript.instance.levelTime;
                rootJsonData["levelPlayedSecondsSum"] = playerLevelInfo.playedSecondsSum;
                rootJsonData["totalPlayedSecondsSum"] = PlayerProgressData.GetTotalPlayedSecondsSum();
                rootJsonData["statsData"] = LevelPlayScript.instance.playStats.GetStatsData();
                rootJsonData["deviceModel"] = SystemInfo.deviceModel;
                rootJsonData["deviceType"] = SystemInfo.deviceType.ToString();
                rootJsonData["operatingSystem"] = SystemInfo.operatingSystem;
                rootJsonData["coinsBalance"] = StoreInventory.GetItemBalance("currency_calnerex");
                rootJsonData["rewardCoins"] = LevelPlayScript.instance.rewardCoins;
                rootJsonData["levelBonusCompleted"] = LevelPlayScript.instance.levelBonusCompleted;
                rootJsonData["editorPlay"] = Application.isEditor;
                rootJsonData["appVersion"] = Application.version;
                // Written as an empty string when no install campaign is known, so the key is
                // always present.
                rootJsonData["utmCampaign"] = InstallReferrerAccess.GetInstallReferrerCampaign() ?? string.Empty;
            }

            return rootJsonData;
        }

        /// <summary>
        /// The WWW object starts its request when it is constructed; callers either yield it in a
        /// coroutine or drop it. The debug log counts characters, while Content-Length counts UTF-8
        /// bytes.
        /// </summary>
        private static WWW PostDataToServer(string action, string jsonDataString)
        {
            if (Debug.isDebugBuild)
            {
                UnityEngine.Debug.Log(string.Format("Send data action '{0}' json length: {1}", action, jsonDataString.Length));
            }
            var rawPostData = Encoding.UTF8.GetBytes(jsonDataString);

            Dictionary<string, string> postHeaders = new Dictionary<string, string>();

            postHeaders.Add("Content-Type", "text/json");
            postHeaders.Add("Content-Length", rawPostData.Length.ToString(CultureInfo.InvariantCulture));

            return new WWW(cUrlGameServicesScript + "/" + action, rawPostData, postHeaders);
        }

        /// <summary>
        /// Coroutine that adds the player's difficulty and quality ratings to the level data. The
        /// caller must run it with StartCoroutine, and yielding the WWW waits until the upload
        /// completes.
        /// </summary>
        public static IEnumerator SendRankingDataToServer(int difficultyValue, int qualityValue)
        {
            var jsonData = GetJsonAfterLevelData();
            if (jsonData != null)
            {
                jsonData["difficulty"] = difficultyValue;
                jsonData["quality"] = qualityValue;
                var jsonDataString = jsonData.ToJson();
                yield return PostDataToServer("add-level-ranking", jsonDataString);
            }
        }

        public static IEnumerator SendRankingDataToServer(string[] tags)
        {
            var jsonData = GetJsonAfterLevelData();
            if (jsonData != null)
            {
                JsonData tagsArray = new JsonData();
                // Setting the array type up front makes an empty tags list serialize as an empty
                // array.
                tagsArray.SetJsonType(JsonType.Array);
                foreach (var tag in tags)
                {
                    tagsArray.Add(tag);
                }

                jsonData["tags"] = tagsArray;
                var jsonDataString = jsonData.ToJson();
                yield return PostDataToServer("add-level-ranking", jsonDataString);
            }
        }

        /// <summary>
        /// Fire-and-forget. The try block catches only errors raised while building the data or
        /// starting the request; network failures are reported on the WWW object, which nothing
        /// here reads.
        /// </summary>
        public static void SendLevelEndStats()
        {
            try
            {
                var jsonData = GetJsonAfterLevelData();
                if (jsonData != null)
                {
                    var jsonDataString = jsonData.ToJson();
                    PostDataToServer("add-level-end-stats", jsonDataString);
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        /// <summary>
        /// Sent to the same action as the Facebook and stats payloads; the isLoginEvent flag set
        /// here is what sets this payload apart.
        /// </summary>
        public static void SendPlayerLoginInfo()
        {
            var playerInfo = new PlayerLoginInfo
            {
                deviceId = SystemInfo.deviceUniqueIdentifier,
                playFabId = PlayFabManager.playFabId,
                appVersion = Application.version,
                coinsAccountBalance = StoreInventory.GetItemBalance("currency_calnerex"),
                scoreSum = PlayerProgressData.scoreSum,
                starsCountSum = PlayerProgressData.starsCount,
                isLoginEvent = true,
                stats = PlayerAchievementsManager.data
            };

            // The Facebook fields stay null unless a non-empty access token exists.
            if (AccessToken.CurrentAccessToken != null && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString) )
            {
                playerInfo.fbClientId = AccessToken.CurrentAccessToken.UserId;
                playerInfo.fbAccessToken = AccessToken.CurrentAccessToken.TokenString;
            }


            try
            {
                PostDataToServer("update-player-info", JsonMapper.ToJson(playerInfo));
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        /// <summary>
        /// JsonMapper uses these property names as JSON keys, so renaming one changes what the
        /// server receives.
        /// </summary>
        public class PlayerLoginInfo
        {
            public string deviceId { get; set; }
            public string playFabId { get; set; }
            public string fbClientId { get; set; }
            public string fbAccessToken { get; set; }
            public string appVersion { get; set; }
            public int coinsAccountBalance { get; set; }
            public int scoreSum { get; set; }
            public int starsCountSum { get; set; }
            public bool isLoginEvent { get; set; }
            public PlayerAchievementStateData stats { get; set; }
        }

        /// <summary>
        /// Sends only identity fields, linking a Facebook user and token to the device and the
        /// PlayFab id.
        /// </summary>
        public static void SendPlayerFacebookInfo(string fbClientId, string fbAccessToken)
        {
            var playerInfo = new PlayerFacebookInfo
            {
                deviceId = SystemInfo.deviceUniqueIdentifier,
                playFabId = PlayFabManager.playFabId,
                fbClientId = fbClientId,
                fbAccessToken = fbAccessToken
            };
            
            try
            {
                PostDataToServer("update-player-info", JsonMapper.ToJson(playerInfo));
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
        public class PlayerFacebookInfo
        {
            public string deviceId { get; set; }
            public string playFabId { get; set; }
            public string fbClientId { get; set; }
            public string fbAccessToken { get; set; }
        }

        public static void SendPlayerStatsInfo()
        {
            var playerInfo = new PlayerStatsInfo
            {
                deviceId = SystemInfo.deviceUniqueIdentifier,
                playFabId = PlayFabManager.playFabId,
                coinsAccountBalance = StoreInventory.GetItemBalance("currency_calnerex"),
                scoreSum = PlayerProgressData.scoreSum,
                starsCountSum = PlayerProgressData.starsCount,
                stats = PlayerAchievementsManager.data
            };

            try
            {
                PostDataToServer("update-player-info", JsonMapper.ToJson(playerInfo));
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        /// <summary>
        /// Like PlayerLoginInfo, but without the Facebook fields and the login flag.
        /// </summary>
        public class PlayerStatsInfo
        {
            public string deviceId { get; set; }
            public string playFabId { get; set; }
            public int coinsAccountBalance { get; set; }
            public int scoreSum { get; set; }
            public int starsCountSum { get; set; }
            public PlayerAchievementStateData stats { get; set; }
        }

        /// <summary>
        /// Sends a GET to the service's info path; the caller must yield or poll the returned WWW
        /// to read the answer.
        /// </summary>
        public static WWW PingGetRequest()
        {
            return new WWW(cUrlGameServicesScript + "/info");
        }
    }
}
