// Stand-in for the PlayFab client SDK (game backend, not available here): the request and result models
// of PlayFab.ClientModels that the game uses and src/PlayFab/ClientModels does not declare, with the
// properties the game sets or reads. The enums Currency, TitleActivationStatus and UserOrigination are
// only property types of the project's models; no line names a value, so they have none.
using System.Collections.Generic;
using PlayFab.Internal;

namespace PlayFab.ClientModels
{
    public enum Currency
    {
    }

    public enum TitleActivationStatus
    {
    }

    public enum UserOrigination
    {
    }

    public class LoginWithCustomIDRequest
    {
        public string TitleId { get; set; }

        public string CustomId { get; set; }

        public bool CreateAccount { get; set; }
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId { get; set; }

        public bool NewlyCreated { get; set; }
    }

    public class GetCloudScriptUrlRequest
    {
        public bool Testing { get; set; }
    }

    public class GetCloudScriptUrlResult : PlayFabResultCommon
    {
        public string Url { get; set; }
    }

    public class GetTitleDataRequest
    {
    }

    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data { get; set; }
    }

    public class RunCloudScriptRequest
    {
        public string ActionId { get; set; }

        public string ParamsEncoded { get; set; }
    }

    public class RunCloudScriptResult : PlayFabResultCommon
    {
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken { get; set; }

        public bool ForceLink { get; set; }
    }

    public class LinkFacebookAccountResult : PlayFabResultCommon
    {
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data { get; set; }
    }

    public class UpdateUserDataResult : PlayFabResultCommon
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName { get; set; }
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
    }
}
