/*
 * Wraps Google Play Games. Activate makes it the active platform at most once per run, and
 * Authenticate calls Activate first, so sign-in can be started at any time. IsAuthenticated
 * answers false before activation without touching the platform instance.
 */
using System;
using GooglePlayGames;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Google Play Games sign-in and leaderboards. The platform is activated once; sign-in happens
    /// only when the player asks for it.
    /// </summary>
    public static class SocialManager
    {
        private static bool _activated;

        public static void Activate()
        {
            if (_activated)
            {
                return;
            }

            // The flag is set before the platform call, so if that call throws it is not tried
            // again.
            _activated = true;
            PlayGamesPlatform.Activate();
        }

        public static bool IsAuthenticated()
        {
            // Short-circuits before activation, when PlayGamesPlatform.Instance has not been set
            // up by this class.
            return _activated && PlayGamesPlatform.Instance.IsAuthenticated();
        }

        public static void Authenticate(Action<bool> onDone)
        {
            Activate();
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (!success)
                {
                    Debug.Log("Google Play Games - sign-in failed or cancelled");
                }

                // onDone is optional. When given, it gets the same success value in both the
                // success and the failure case.
                if (onDone != null)
                {
                    onDone(success);
                }
            });
        }

        public static void ShowLeaderBoard()
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }
}
