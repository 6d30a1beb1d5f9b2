/*
 * Keeps one device-based PlayFab session for the game and sends player data through it. Login
 * signs in with the device's unique identifier and creates an account if none exists. Its success
 * callback marks the session live for five hours, requests the cloud script URL once per run and
 * copies title data into PlayerPrefs. The public write methods read the static flags set there:
 * each does nothing until login has succeeded, and the two cloud script calls also wait for the
 * URL request to succeed. Requests run asynchronously, so calls made before the login callback
 * fires are dropped rather than queued.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class PlayFabManager
    {
        public const string cPlayFabTitleId = "YOUR_PLAYFAB_TITLE_ID";
        /// <summary>
        /// Hours a successful login stays valid; Login signs in again only once this much time has
        /// passed since the last success.
        /// </summary>
        public const int cLoginExpireHours = 5;

        private static string _playFabId;
        private static bool _loggedIn;
        /// <summary>
        /// Local-clock time after which Login signs in again; it is set only in the login success
        /// callback.
        /// </summary>
        private static DateTime _loggedInExpire;
        /// <summary>
        /// Set once the cloud script URL request succeeds and never cleared, so the URL is fetched
        /// at most once per run even across re-logins; it also gates both RunCloudScript calls.
        /// </summary>
        private static bool _cloudScriptUrlCalled;

        /// <summary>
        /// Time.realtimeSinceStartup value before which WritePlayerStats skips sending; it starts
        /// at zero, so the first call passes.
        /// </summary>
        private static float _writePlayerStatsNextTimeLimit;

        /// <summary>
        /// Serialised by LitJson into the writeBalances parameters, with JSON keys taken from the
        /// property names below.
        /// </summary>
        private class BalanceItem
        {
            public string itemId { get; set; }
            public int amount { get; set; }
        }

        private class BalancesData
        {
            public BalancesData()
            {
                balances = new List<BalanceItem>();
            }

            public List<BalanceItem> balances { get; private set; } 
        }

        public static bool loggedIn { get { return _loggedIn; } }

        public static string playFabId { get { return _playFabId; } }

        public static void Login()
        {
            // Signs in when there is no session or the window has lapsed; for example, a login at
            // 10:00 is reused until 15:00.
            if (!_loggedIn || _loggedInExpire < DateTime.Now)
            {
                DoLogin();
            }
        }

        private static void DoLogin()
        {
            // Cleared before the request so the write methods stop while a re-login is in flight;
            // it stays false if the login fails.
            _loggedIn = false;

            PlayFabSettings.TitleId = cPlayFabTitleId;
            PlayFabSettings.RequestKeepAlive = true;

            // CreateAccount makes the first login on a device register a new account tied to that
            // device's identifier.
            var loginRequest = new LoginWithCustomIDRequest
            {
                TitleId = cPlayFabTitleId,
                CreateAccount = true,
                CustomId = SystemInfo.deviceUniqueIdentifier
            };

            PlayFabClientAPI.LoginWithCustomID(loginRequest,
                result =>
                {
                    _loggedIn = true;
                    _loggedInExpire = DateTime.Now.AddHours(cLoginExpireHours);
                    _playFabId = result.PlayFabId;
                    Debug.Log("Got PlayFabId: " + _playFabId + (result.NewlyCreated ? " [New account]" : string.Empty));

                    // _loggedIn and _playFabId are already set when these follow-up calls run.
                    CloudScriptUrlRetrieve();

                    LoadTitleData();
                    
                    GameServicesManager.SendPlayerLoginInfo();
                },
                OnLoginError);
        }
        
        private static void CloudScriptUrlRetrieve()
        {
            // Skips the request after an earlier success; a failed request leaves the flag false,
            // so the next login tries again.
            if (_cloudScriptUrlCalled)
            {
                return;
            }

            var request = new GetCloudScriptUrlRequest
            {
                Testing = Constants.isTesterBuild,
            };
            
            PlayFabClientAPI.GetCloudScriptUrl(request,
                result =>
                {
                    _cloudScriptUrlCalled = true;

                    Debug.Log("PlayFab cloud script url: " + result.Url);
                },
                error => Debug.LogError("PlayFab - Error while do GetCloudScriptUrl: " + error.ErrorMessage));
        }

        private static void LoadTitleData()
        {
            PlayFabClientAPI.GetTitleData(
                new GetTitleDataRequest(),
                result =>
                {
                    //Title data is stored in result.Data 
                    foreach (var item in result.Data)
                    {
                        // Only these two keys are copied into PlayerPrefs, under the same names.
                        // Other keys are ignored, and a key missing from the result keeps its
                        // earlier stored value.
                        switch (item.Key)
                        {
                            case "ad_services_weights":
                                PlayerPrefs.SetString(item.Key, item.Value);
                                break;
                            case "ads_timing":
                                PlayerPrefs.SetString(item.Key, item.Value);
                                break;
                        }
                    }

                    // Persists the copied values before the two managers are told to update.
                    PlayerPrefs.Save();

                    AdsManager.UpdateWeights();
                    AfterPlayActionsManager.UpdateSettings();
                },
                error => Debug.LogError("PlayFab - Error while do LoadTitleData: " + error.ErrorMessage));
        }

        public static void SetCoinsBalance(int amount)
        {
            // Needs both a live session and the cloud script URL; otherwise the balance is
            // dropped, not queued.
            if (_loggedIn && _cloudScriptUrlCalled)
            {
                try
                {
                    var dataForSend = new BalancesData();
                    dataForSend.balances.Add(new BalanceItem() { itemId = "coins", amount = amount });

                    var paramsEncoded = LitJson.JsonMapper.ToJson(dataForSend);

                    var request = new RunCloudScriptRequest { ActionId = "writeBalances", ParamsEncoded = paramsEncoded };

                    PlayFabClientAPI.RunCloudScript(request,
                        result =>
                        {
                        },
                        error => Debug.LogError("PlayFab - Error while do RunCloudScript 'writeBalances': " + error.ErrorMessage));
                }
                catch { }
            }
        }

        public static void LinkFacebookAccount(string accessToken)
        {
            if (_loggedIn)
            {
                try
                {
                    // With ForceLink false, PlayFab rejects the link if this Facebook account is
                    // already linked to another player; that error is only logged.
                    var request = new LinkFacebookAccountRequest
                    {
                        AccessToken = accessToken,
                        ForceLink = false,
                    };

                    PlayFabClientAPI.LinkFacebookAccount(request,
                        result =>
                        {
                        },
                        error => Debug.LogError("PlayFab - Error while link Facebook account: " + error.ErrorMessage));
                }
                catch { }
            }
        }

        public static void SetUserFacebookInfo(string email, string firstName, string lastName)
        {
            if (_loggedIn)
            {
                try
                {
                    var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "FacebookEmail", email } } };

                    PlayFabClientAPI.UpdateUserData(request,
                        result =>
                        {
                        },
                        error => { });
                }
                catch { }

                // A separate try block, so the display name update is still sent if the user data
                // request throws.
                try
                {
                    // Trimming removes the joining space when one name is empty; if both are
                    // empty, the display name is empty.
                    var request = new UpdateUserTitleDisplayNameRequest { DisplayName = (firstName + " " + lastName).Trim() };

                    PlayFabClientAPI.UpdateUserTitleDisplayName(request,
                        result =>
                        {
                        },
                        error => { });
                }
                catch { }
            }
        }

        public static void SetNoAdsPurchased()
        {
            if (_loggedIn)
            {
                try
                {
                    // Stores the flag as the string "true" in the player's user data.
                    var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "NoAdsPurchased", "true" } } };

                    PlayFabClientAPI.UpdateUserData(request,
                        result =>
                        {
                        },
                        error => Debug.LogError("PlayFab - Error while set NoAds version purchased: " + error.ErrorMessage));
                }
                catch { }
            }
        }

        public static void WritePlayerStats(string playerStatsDataJson)
        {
            // Allows at most one send per 20 seconds of real time. A call at 30s moves the limit
            // to 50s, so any call before 50s is dropped, not delayed.
            if (_loggedIn && _cloudScriptUrlCalled && _writePlayerStatsNextTimeLimit < Time.realtimeSinceStartup)
            {
                try
                {
                    // The limit moves before the request is sent, so a failed request still blocks
                    // a retry for 20 seconds.
                    _writePlayerStatsNextTimeLimit = Time.realtimeSinceStartup + 20;
                    var request = new RunCloudScriptRequest { ActionId = "writePlayerStats", ParamsEncoded = playerStatsDataJson };

                    PlayFabClientAPI.RunCloudScript(request,
                        result =>
                        {
                        },
                        error => Debug.LogError("PlayFab - Error while do RunCloudScript 'writePlayerStats': " + error.ErrorMessage));
                }
                catch { }
            }
        }

        #region Error callbacks

        /// <summary>
        /// Only logs the error; _loggedIn stays false, so the next Login call tries again.
        /// </summary>
        private static void OnLoginError(PlayFabError error)
        {
            Debug.LogError("PlayFab - Error logging in player with custom ID: " + error.ErrorMessage);
        }

        #endregion
    }
}
