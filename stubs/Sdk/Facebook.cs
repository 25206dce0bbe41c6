// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB with Init, login/logout, app requests
// and app events, the result interfaces and AccessToken. There is no Facebook here: the SDK is initialised, no
// user is logged in, and a login dialog answers "cancelled" unless a test has called FB.TestLogInUser(userId),
// after which a login succeeds as that user. App requests can't reach Facebook and answer with an error result.
// App events and purchases are printed. Every callback runs on the Unity main loop in a later frame, never
// inside the call.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    /// <summary>The token of the logged-in user.</summary>
    public class AccessToken
    {
        public AccessToken(string userId, DateTime expirationTime)
        {
            UserId = userId;
            ExpirationTime = expirationTime;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public DateTime ExpirationTime { get; private set; }
        public string UserId { get; private set; }
    }

    internal class FBResult : ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }

        internal static FBResult MakeCancelled()
        {
            return new FBResult { Cancelled = true };
        }

        internal static FBResult MakeError(string message)
        {
            return new FBResult { Error = message };
        }
    }

    /// <summary>An app event or purchase logged through FB.LogAppEvent / FB.LogPurchase.</summary>
    public class LoggedAppEvent
    {
        public string Name;
        public float? ValueToSum;
        public string Currency;
        public Dictionary<string, object> Parameters;

        public override string ToString()
        {
            return Name + (ValueToSum.HasValue ? " " + ValueToSum.Value + (Currency != null ? " " + Currency : "") : "")
                + (Parameters != null ? " " + JsonConvert.SerializeObject(Parameters) : "");
        }
    }

    public static class FB
    {
        private static string testUserId;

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

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(callback);
        }

        private static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            string user = testUserId;
            FBResult result;
            if (!IsInitialized)
            {
                result = FBResult.MakeError("The Facebook SDK is not initialised");
            }
            else if (string.IsNullOrEmpty(user))
            {
                Debug.Log("[FB] login dialog cancelled");
                result = FBResult.MakeCancelled();
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(user, DateTime.UtcNow.AddDays(60));
                result = new FBResult();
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

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            FBResult result;
            if (!IsLoggedIn)
            {
                result = FBResult.MakeError("no Facebook user is logged in");
            }
            else
            {
                // No request dialog can be shown here: the player closes it.
                result = FBResult.MakeCancelled();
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
            };
            Debug.Log("[FB] app event " + e);
        }
    }
}
