using System;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// The Play Store campaign the game was installed from. The game's Android plugin keeps the
    /// INSTALL_REFERRER broadcast in the app's shared preferences; this reads it back through the
    /// Android bridge.
    /// </summary>
    public static class InstallReferrerAccess
    {
        private const string cPreferencesName = "install_referrer";
        private const string cReferrerKey = "referrer";

        private static string _campaign;

        /// <summary>
        /// The utm_campaign of the install referrer (for example "utm_source=google-play&amp;utm_campaign=spring"
        /// gives "spring"), or null when it is not known (yet, or not on Android).
        /// </summary>
        public static string GetInstallReferrerCampaign()
        {
            // A found campaign never changes; an unknown one is asked again, as the broadcast can
            // arrive after the game has started.
            if (_campaign == null)
            {
                _campaign = GetCampaignFromReferrer(ReadReferrer());
            }

            return _campaign;
        }

        private static string ReadReferrer()
        {
            try
            {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var preferences = currentActivity.Call<AndroidJavaObject>("getSharedPreferences", cPreferencesName, 0))
                {
                    return preferences.Call<string>("getString", cReferrerKey, string.Empty);
                }
            }
            catch (Exception)
            {
                // No Android runtime (editor, other platforms): the campaign stays unknown.
                return null;
            }
        }

        private static string GetCampaignFromReferrer(string referrer)
        {
            if (String.IsNullOrEmpty(referrer))
            {
                return null;
            }

            foreach (var part in referrer.Split('&'))
            {
                var pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && Unescape(pair[0]) == "utm_campaign")
                {
                    var campaign = Unescape(pair[1]);
                    return campaign.Length > 0 ? campaign : null;
                }
            }

            return null;
        }

        private static string Unescape(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
