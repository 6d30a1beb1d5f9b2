/*
 * Wraps Facebook SDK start-up and a two-step login. Init starts the SDK or, when it is already
 * started, activates the app and answers the callback at once; OnInitComplete does the same after
 * a fresh start and also raises Initialized. Login asks for read permissions first and then, if
 * publish_actions is wanted and not yet granted, asks for it in a second dialog; LoginSuccess and
 * the stored callback run only when every required step succeeds. Each successful read step also
 * requests the user's name and email and forwards them to PlayFabManager. The callback and the
 * permission flag live in static fields shared by all callers.
 */
using Facebook.Unity;
using System;
using System.Linq;
using Common;
using UnityEngine;

namespace Services
{
    public static class FacebookHelper
    {
        /// <summary>
        /// Raised only after a fresh FB.Init completes, not when Init finds the SDK already
        /// initialized.
        /// </summary>
        public static event Action<bool> Initialized;
        public static event Action LoginSuccess;

        private static void OnInitialized(bool success)
        {
            var handler = Initialized;
            if (handler != null)
            {
                handler(success);
            }
        }

        private static Action<bool> _initCallback;
        private static Action _loginCallback;

        public static void Init(Action<bool> initCallback = null)
        {
            // Stored in a shared field, so a later Init call replaces a callback whose start-up
            // has not yet finished.
            _initCallback = initCallback;

            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
                if (_initCallback != null)
                {
                    _initCallback(true);
                }
            }
        }

        private static void OnInitComplete()
        {
            ScriptLogger.Log(() => String.Format("FB: OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized));
            bool inited = FB.IsInitialized;
            if (inited)
            {
                FB.ActivateApp();
            }
            if (_initCallback != null)
            {
                _initCallback(inited);
            }
            OnInitialized(inited);
        }

        /// <summary>
        /// Freezes the game while the Facebook overlay hides Unity and sets normal speed again when
        /// the game is shown.
        /// </summary>
        private static void OnHideUnity(bool isGameShown)
        {
            if (!isGameShown)
            {
                // Pause the game - we will want to stop the game.
                Time.timeScale = 0;
            }
            else
            {
                // Resume the game - we're getting focus again.
                Time.timeScale = 1;
            }
        }
        
        private static void OnLoginSuccess()
        {
            var handler = LoginSuccess;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Raises the event first, then calls the caller's callback; neither gets arguments.
        /// </summary>
        private static void DoLoggedSuccessfully()
        {
            OnLoginSuccess();
            if (_loginCallback != null)
            {
                _loginCallback();
            }
        }
        private static bool _publishActionsPermissionRequired;

        /// <summary>
        /// An error or cancel at either permission step only logs, so loginCallback is never called
        /// in that case. A user who is already logged in skips straight to the publish check.
        /// </summary>
        public static void Login(bool publishActionsPermission, Action loginCallback = null)
        {
            _loginCallback = loginCallback;
            _publishActionsPermissionRequired = publishActionsPermission;
            if (!FB.IsLoggedIn)
            {
                FB.LogInWithReadPermissions(new[] { "public_profile", "email", "user_friends", "user_games_activity"},
                    HandleResultLoginRead);
            }
            else
            {
                DoLoginWithPublishActions();
            }
        }

        private static void HandleResultLoginRead(ILoginResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FB: Login Error. Message: " + result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.Log("FB: Login Cancelled. RawResult: " + result.RawResult);
            }
            else
            {
                DoLoginWithPublishActions();
                PlayerAchievementsManager.SetReached("facebook_login");
            }
        }

        private static void DoLoginWithPublishActions()
        {
            // Starts the profile request alongside the rest of the login; its answer arrives
            // independently of the success callback.
            GetUserDetailsFromFacebook();

            // Without the publish requirement, read permissions alone count as success.
            if (!_publishActionsPermissionRequired ||
                AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                DoLoggedSuccessfully();
            }
            else
            {
                FB.LogInWithPublishPermissions(new[] {"publish_actions"}, HandleResultLoginFinal);
            }
        }

        private static void HandleResultLoginFinal(ILoginResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FB: Login Error. Message: " + result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.Log("FB: Login Cancelled. RawResult: " + result.RawResult);
            }
            else
            {
                DoLoggedSuccessfully();
            }
        }

        private static void GetUserDetailsFromFacebook()
        {
            FB.API("/me?fields=first_name,last_name,email", HttpMethod.GET,
                GetUserDetailsFromFacebookCallBack);
        }

        private static void GetUserDetailsFromFacebookCallBack(IResult result)
        {
            // Data is forwarded only when the answer contains an email, which the user may not
            // have granted.
            if (result.ResultDictionary != null && result.ResultDictionary.ContainsKey("email"))
            {
                var email = Convert.ToString(result.ResultDictionary["email"]);
                var firstName = Convert.ToString(result.ResultDictionary["first_name"]);
                var lastName = Convert.ToString(result.ResultDictionary["last_name"]);

                Debug.Log("Facebook email, first_name, last_name: " + email + "," + firstName + "," + lastName);
                PlayFabManager.SetUserFacebookInfo(email, firstName, lastName);
            }
        }
    }
}
