// Stand-in for the PlayFab client SDK (game backend, not available here): PlayFabClientAPI,
// PlayFabSettings and PlayFabError. No network: each call is answered at once through the callbacks the
// caller passes. Every request is kept in a public static list that tests can read and clear. Login
// with a custom id succeeds, giving the account made for that id (a new generated PlayFab id the first
// time, with NewlyCreated true). Title data is what a test put in standInTitleData (empty by default).
// Cloud scripts, account links and user-data and display-name updates answer with an empty success result.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId { get; set; }

        public static bool RequestKeepAlive { get; set; }
    }

    public class PlayFabError
    {
        public string ErrorMessage { get; set; }
    }

    public static class PlayFabClientAPI
    {
        // Test-only, not part of the SDK: every request object passed to the API, in order.
        public static readonly List<object> standInRequests = new List<object>();

        // Test-only, not part of the SDK: the title data that GetTitleData answers with. Empty by default.
        public static readonly Dictionary<string, string> standInTitleData = new Dictionary<string, string>();

        // Test-only, not part of the SDK: the accounts made so far, PlayFab id by custom id.
        public static readonly Dictionary<string, string> standInAccounts = new Dictionary<string, string>();

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            var customId = request.CustomId ?? string.Empty;
            string playFabId;
            var newlyCreated = !standInAccounts.TryGetValue(customId, out playFabId);
            if (newlyCreated)
            {
                playFabId = (standInAccounts.Count + 1).ToString("X16");
                standInAccounts[customId] = playFabId;
            }
            resultCallback(new LoginResult { PlayFabId = playFabId, NewlyCreated = newlyCreated });
        }

        public static void GetCloudScriptUrl(GetCloudScriptUrlRequest request, Action<GetCloudScriptUrlResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new GetCloudScriptUrlResult { Url = "standin://playfab/cloudscript" });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new GetTitleDataResult { Data = new Dictionary<string, string>(standInTitleData) });
        }

        public static void RunCloudScript(RunCloudScriptRequest request, Action<RunCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new RunCloudScriptResult());
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new LinkFacebookAccountResult());
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new UpdateUserDataResult());
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request,
            Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            standInRequests.Add(request);
            resultCallback(new UpdateUserTitleDisplayNameResult());
        }
    }
}
