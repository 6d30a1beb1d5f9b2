// Stand-in for the Facebook SDK for Unity (sign-in and social, not available here): init, login and
// Graph API calls, answered at once through the callbacks the game passes.
// - Init succeeds (IsInitialized becomes true) and calls the completion callback.
// - A login answers "cancelled" unless a test has set standInSignedInUserId; then it succeeds as that
//   user with an access token holding every permission asked for so far.
// - A Graph API call answers {"id": user id} for a signed-in user, with the profile fields the query
//   asks for ("?fields=first_name,last_name,email": "Stand-in", "User", "<user id>@stand-in.example"),
//   and an error otherwise.
// - An app request (invite) is sent for a signed-in user and answers with a request id; otherwise it
//   answers "cancelled".
// What was asked is recorded in public static lists that tests can read and clear.
// The result interfaces (IResult, ILoginResult, IGraphResult), FacebookDelegate<T>, HttpMethod,
// InitDelegate and HideUnityDelegate are declared in src/Facebook/Unity, in the game's assembly, which
// this assembly cannot name. So the callbacks are taken as plain delegates (a method group converts to
// Delegate by its natural type), the method as Enum, and each result is made at run time to implement
// the interface that the callback's parameter names (FacebookStandInResult).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Facebook.Unity
{
    public static class FB
    {
        // Test-only, not part of the SDK: every login request, as "read: p1,p2" or "publish: p1", in
        // order.
        public static readonly List<string> standInLoginRequests = new List<string>();

        // Test-only, not part of the SDK: every Graph API call, as "<METHOD> <query>", in order.
        public static readonly List<string> standInGraphQueries = new List<string>();

        // Test-only, not part of the SDK: every app request, as (title, message), in order, whether or
        // not it was sent.
        public static readonly List<(string title, string message)> standInAppRequests =
            new List<(string title, string message)>();

        // Test-only, not part of the SDK: how many times ActivateApp was called.
        public static int standInActivateAppCalls;

        private static string _standInSignedInUserId;

        // Test-only, not part of the SDK: null (the default) makes every login answer "cancelled".
        // A test that sets a user id makes the next logins succeed as that user. Setting it (to a user
        // or back to null) also ends any current session, so CurrentAccessToken is null again.
        public static string standInSignedInUserId
        {
            get
            {
                return _standInSignedInUserId;
            }
            set
            {
                _standInSignedInUserId = value;
                AccessToken.CurrentAccessToken = null;
            }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            standInActivateAppCalls++;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Delegate callback)
        {
            LogIn("read", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Delegate callback)
        {
            LogIn("publish", permissions, callback);
        }

        public static void API(string query, Enum method, Delegate callback)
        {
            standInGraphQueries.Add(method + " " + query);

            var values = new Dictionary<string, object>();
            if (IsLoggedIn)
            {
                string userId = AccessToken.CurrentAccessToken.UserId;
                var profile = new Dictionary<string, object> { { "id", userId } };
                int fieldsAt = query.IndexOf("fields=", StringComparison.Ordinal);
                foreach (var field in fieldsAt < 0 ? new string[0] : query.Substring(fieldsAt + 7).Split(','))
                {
                    profile[field] = field == "first_name" ? "Stand-in" : field == "last_name" ? "User"
                        : field == "email" ? userId + "@stand-in.example" : "";
                }
                values["ResultDictionary"] = profile;
                values["RawResult"] = "{" + string.Join(",", profile.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
            }
            else
            {
                values["Error"] = "Stand-in: no Facebook user is signed in";
            }

            Answer(callback, values);
        }

        // The SDK's other optional parameters (to, filters, excludeIds, maxRecipients, data) come
        // before title; callers name title and callback, so only these are declared.
        public static void AppRequest(string message, string title = "", Delegate callback = null)
        {
            standInAppRequests.Add((title, message));

            var values = new Dictionary<string, object>();
            if (IsLoggedIn)
            {
                string requestId = "stand-in-request-" + standInAppRequests.Count;
                values["RequestID"] = requestId;
                values["To"] = new List<string>();
                values["ResultDictionary"] = new Dictionary<string, object> { { "request", requestId } };
                values["RawResult"] = "{\"request\":\"" + requestId + "\"}";
            }
            else
            {
                values["Cancelled"] = true;
                values["ResultDictionary"] = new Dictionary<string, object> { { "cancelled", true } };
                values["RawResult"] = "{\"cancelled\":true}";
            }

            Answer(callback, values);
        }

        private static void LogIn(string kind, IEnumerable<string> permissions, Delegate callback)
        {
            var asked = permissions == null ? new List<string>() : permissions.ToList();
            standInLoginRequests.Add(kind + ": " + string.Join(",", asked));

            var values = new Dictionary<string, object>();
            if (_standInSignedInUserId == null)
            {
                values["Cancelled"] = true;
                values["ResultDictionary"] = new Dictionary<string, object> { { "cancelled", true } };
                values["RawResult"] = "{\"cancelled\":true}";
            }
            else
            {
                var granted = new List<string>();
                if (AccessToken.CurrentAccessToken != null)
                {
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                }

                granted.AddRange(asked.Where(p => !granted.Contains(p)));
                var token = new AccessToken("stand-in-token-" + _standInSignedInUserId, _standInSignedInUserId, granted);
                AccessToken.CurrentAccessToken = token;

                values["AccessToken"] = token;
                values["ResultDictionary"] = new Dictionary<string, object>
                {
                    { "user_id", token.UserId },
                    { "access_token", token.TokenString },
                    { "granted_permissions", string.Join(",", granted) }
                };
                values["RawResult"] = "{\"user_id\":\"" + token.UserId + "\",\"access_token\":\"" + token.TokenString + "\"}";
            }

            Answer(callback, values);
        }

        // Calls the callback with a result that implements the interface its parameter names.
        private static void Answer(Delegate callback, Dictionary<string, object> values)
        {
            if (callback == null)
            {
                return;
            }

            Type resultType = callback.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
            object result = FacebookStandInResult.Create(resultType, values);
            try
            {
                callback.DynamicInvoke(result);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
