// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB with Init, login/logout, the Graph
// API, app requests and app events, the result interfaces and AccessToken. There is no Facebook here: the SDK
// is initialised, no user is logged in, and a login dialog answers "cancelled" unless a test has called
// FB.TestLogInUser(userId), after which a login succeeds as that user. Graph API calls and app requests can't
// reach Facebook and answer with an error result. App events and purchases are recorded (FB.LoggedAppEvents)
// and printed. Every callback runs on the Unity main loop in a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    /// <summary>The token of the logged-in user.</summary>
    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions == null ? new List<string>() : permissions.ToList();
            LastRefresh = lastRefresh;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public string UserId { get; private set; }
        public DateTime? LastRefresh { get; private set; }
    }

    internal class FBResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IList<object> ResultList { get; set; }
        public Texture2D Texture { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }

        internal static FBResult Make(Dictionary<string, object> dict)
        {
            return new FBResult { ResultDictionary = dict, RawResult = JsonConvert.SerializeObject(dict) };
        }

        internal static FBResult MakeCancelled(string callbackId)
        {
            FBResult r = Make(new Dictionary<string, object> { { "cancelled", true }, { "callback_id", callbackId } });
            r.Cancelled = true;
            return r;
        }

        internal static FBResult MakeError(string message, int code, string callbackId)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", code } };
            FBResult r = Make(new Dictionary<string, object> { { "error", error }, { "callback_id", callbackId } });
            r.Error = message;
            r.ResultList = new List<object>();
            return r;
        }
    }

    /// <summary>An app event or purchase logged through FB.LogAppEvent / FB.LogPurchase.</summary>
    public class LoggedAppEvent
    {
        public string Name;
        public float? ValueToSum;
        public string Currency;
        public Dictionary<string, object> Parameters;
        public DateTime Time;

        public override string ToString()
        {
            return Name + (ValueToSum.HasValue ? " " + ValueToSum.Value + (Currency != null ? " " + Currency : "") : "")
                + (Parameters != null ? " " + JsonConvert.SerializeObject(Parameters) : "");
        }
    }

    public static class FB
    {
        private static readonly List<LoggedAppEvent> appEvents = new List<LoggedAppEvent>();
        private static string testUserId;
        private static int callbackCounter;

        /// <summary>The stand-in is initialised from the start (nothing to load).</summary>
        public static bool IsInitialized { get; private set; } = true;

        public static string AppId { get; private set; } = string.Empty;

        public static bool IsLoggedIn
        {
            get
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                return token != null && token.ExpirationTime > DateTime.UtcNow;
            }
        }

        /// <summary>Every app event and purchase logged since the program started, oldest first.</summary>
        public static IList<LoggedAppEvent> LoggedAppEvents { get { return appEvents.AsReadOnly(); } }

        /// <summary>Test switch: from now on a Facebook login dialog is accepted by this Facebook user
        /// (null: dialogs are cancelled again, the default). It does not log anyone in by itself.</summary>
        public static void TestLogInUser(string userId)
        {
            testUserId = userId;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Init(AppId, onInitComplete, onHideUnity, authResponse);
        }

        public static void Init(string appId, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (appId != null) AppId = appId;
            IsInitialized = true;
            Debug.Log("[FB] init");
            if (onInitComplete != null) Engine.Post(() => onInitComplete());
        }

        public static void ActivateApp()
        {
            Record("fb_mobile_activate_app", null, null, null);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string callbackId = NextCallbackId();
            List<string> perms = permissions == null ? new List<string>() : permissions.ToList();
            string user = testUserId;
            FBResult result;
            if (!IsInitialized)
            {
                result = FBResult.MakeError("The Facebook SDK is not initialised", 0, callbackId);
            }
            else if (string.IsNullOrEmpty(user))
            {
                Debug.Log("[FB] login dialog cancelled");
                result = FBResult.MakeCancelled(callbackId);
            }
            else
            {
                DateTime now = DateTime.UtcNow;
                DateTime expires = now.AddDays(60);
                string tokenString = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                var token = new AccessToken(tokenString, user, expires, perms, now);
                AccessToken.CurrentAccessToken = token;
                result = FBResult.Make(new Dictionary<string, object>
                {
                    { "access_token", tokenString },
                    { "user_id", user },
                    { "permissions", string.Join(",", perms) },
                    { "expiration_timestamp", ((long)(expires - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                    { "last_refresh", ((long)(now - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                    { "callback_id", callbackId },
                });
                result.AccessToken = token;
                Debug.Log("[FB] logged in as " + user);
            }
            if (callback != null) Engine.Post(() => callback(result));
        }

        public static void LogOut()
        {
            if (AccessToken.CurrentAccessToken != null)
                Debug.Log("[FB] logged out " + AccessToken.CurrentAccessToken.UserId);
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string why = IsLoggedIn ? "the Facebook Graph API can't be reached from here" : "no Facebook user is logged in";
            Debug.Log("[FB] Graph " + method + " " + query + ": " + why);
            FBResult result = FBResult.MakeError(why, IsLoggedIn ? 2 : 190, NextCallbackId());
            if (callback != null) Engine.Post(() => callback(result));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            string callbackId = NextCallbackId();
            FBResult result;
            if (!IsLoggedIn)
            {
                result = FBResult.MakeError("no Facebook user is logged in", 190, callbackId);
            }
            else
            {
                // No request dialog can be shown here: the player closes it.
                result = FBResult.MakeCancelled(callbackId);
            }
            Debug.Log("[FB] app request '" + message + "': " + (result.Cancelled ? "cancelled" : result.Error));
            if (callback != null) Engine.Post(() => callback(result));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record(logEvent, valueToSum, null, parameters);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record("fb_mobile_purchase", logPurchase, string.IsNullOrEmpty(currency) ? "USD" : currency, parameters);
        }

        private static void Record(string name, float? value, string currency, Dictionary<string, object> parameters)
        {
            var e = new LoggedAppEvent
            {
                Name = name,
                ValueToSum = value,
                Currency = currency,
                Parameters = parameters == null ? null : new Dictionary<string, object>(parameters),
                Time = DateTime.UtcNow,
            };
            appEvents.Add(e);
            Debug.Log("[FB] app event " + e);
        }

        private static string NextCallbackId()
        {
            callbackCounter++;
            return callbackCounter.ToString();
        }
    }
}
