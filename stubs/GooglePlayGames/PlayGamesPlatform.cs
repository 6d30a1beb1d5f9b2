// Stand-in for the Google Play Games plugin (sign-in and leaderboards, not available here): the
// platform object that the game activates, signs in with and shows the leaderboards through. Sign-in
// answers at once through the callback: failed, unless a test has set standInSignInSucceeds. A
// leaderboard UI is "shown" only for a signed-in player and is recorded in standInLeaderboardUIShows.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private static bool _standInSignInSucceeds;

        private bool _authenticated;

        // Test-only, not part of the plugin: false (the default) makes every sign-in fail. A test that
        // sets it to true makes the next sign-ins succeed. Setting it (either way) also signs the
        // current player out.
        public static bool standInSignInSucceeds
        {
            get
            {
                return _standInSignInSucceeds;
            }
            set
            {
                _standInSignInSucceeds = value;
                Instance._authenticated = false;
            }
        }

        // Test-only, not part of the plugin: how many times the leaderboard UI was shown.
        public static int standInLeaderboardUIShows;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = _standInSignInSucceeds;
            if (callback != null)
            {
                callback(_authenticated);
            }
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void ShowLeaderboardUI()
        {
            if (_authenticated)
            {
                standInLeaderboardUIShows++;
            }
        }
    }
}
