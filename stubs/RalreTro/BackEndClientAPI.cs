// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// its entry point. Every game call (MagnateClientAPI) goes through CheckApiCall: the request is
// posted as JSON to BackEndSettings' URL for the path and the parsed result, or a BackEndError,
// is handed to the callbacks on the game's main loop.
using System;
using RalreTro.Internal;
using RalreTro.SharedModels;

namespace RalreTro
{
    /// <summary>How a call is authenticated.</summary>
    public enum AuthType
    {
        /// <summary>No session needed (login, server time).</summary>
        None,
        /// <summary>The session of the logged-in player is sent with the call.</summary>
        LoginSession
    }

    public static class BackEndClientAPI
    {
        public const string LoginPath = "login";
        public const string ServerTimePath = "time";
        /// <summary>The PlayerPrefs key where RalreTroController keeps the beuid of the player.</summary>
        public const string LoginIdKey = "magnateloginid";

        static string _lastDeviceId;
        static string _lastLoginId;

        /// <summary>
        /// Posts request to apiEndpoint and hands the answer, parsed into TResult, to resultCallback;
        /// any failure (no server, HTTP error, error answer, bad JSON, not logged in) goes to
        /// errorCallback as a BackEndError. Callbacks run on the game's main loop.
        /// </summary>
        public static void CheckApiCall<TResult>(string apiEndpoint, BackEndRequestCommon request,
            Action<TResult> resultCallback, Action<BackEndError> errorCallback, AuthType authType)
            where TResult : BackEndResultCommon
        {
            if (authType == AuthType.LoginSession && BackEndHTTP.IsClientLoggedIn() != BackEndHTTP.ConnectionCallStatus.AVAILABLE)
            {
                BackEndError error = BackEndHTTP.MakeError(apiEndpoint, 0, null, "NotLoggedIn",
                    "The call needs a login session and the client is not logged in", null);
                if (errorCallback != null)
                    BackEndHTTP.ToMainThread(() => errorCallback(error));
                return;
            }
            BackEndHTTP.Post(apiEndpoint, request, authType == AuthType.LoginSession, resultCallback, errorCallback);
        }

        /// <summary>
        /// Logs in with this device (SystemInfo.deviceUniqueIdentifier) and the saved login id
        /// (PlayerPrefs "magnateloginid", the beuid of an earlier login). The server answers the
        /// player's id and beuid (a new player when the login id is empty); the session is kept for
        /// the calls that follow (BackEndHTTP.IsClientLoggedIn() is then AVAILABLE).
        /// </summary>
        public static void DoLogin(Action<LoginResult> resultCallback, Action<BackEndError> errorCallback)
        {
            string deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            string loginId = UnityEngine.PlayerPrefs.GetString(LoginIdKey, string.Empty);
            Login(deviceId, loginId, resultCallback, errorCallback);
        }

        static void Login(string deviceId, string loginId, Action<LoginResult> resultCallback, Action<BackEndError> errorCallback,
            bool relogin = false)
        {
            _lastDeviceId = deviceId;
            _lastLoginId = loginId;
            BackEndHTTP.SetLoggingIn(true);
            LoginRequest request = new LoginRequest { deviceid = deviceId, loginid = loginId };
            BackEndHTTP.Post<LoginResult>(LoginPath, request, false,
                resultCallback,
                errorCallback,
                result =>
                {
                    // Runs before the callbacks are queued, so the session is there when they run.
                    if (!string.IsNullOrEmpty(result.beuid))
                        _lastLoginId = result.beuid;
                    BackEndHTTP.SetSession(string.IsNullOrEmpty(result.sessionticket) ? result.beuid : result.sessionticket);
                    BackEndHTTP.SetLoggingIn(false);
                },
                error =>
                {
                    BackEndHTTP.SetLoggingIn(false);
                    if (relogin)
                    {
                        // The server may be back later: try again while there is no session.
                        System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(5)).ContinueWith(t => Relogin());
                    }
                });
        }

        /// <summary>Forgets the ids of the last login (no automatic login again).</summary>
        internal static void ForgetLogin()
        {
            _lastDeviceId = null;
            _lastLoginId = null;
        }

        /// <summary>Logs in again with the ids of the last login (the server lost the session).</summary>
        internal static void Relogin()
        {
            if (_lastDeviceId == null && _lastLoginId == null)
                return;
            if (BackEndHTTP.IsClientLoggedIn() != BackEndHTTP.ConnectionCallStatus.NOT_LOGGED_IN)
                return;
            Login(_lastDeviceId, _lastLoginId, null, null, true);
        }

        /// <summary>Asks the server for its clock.</summary>
        public static void GetServerTime(Action<GetServerTimeResult> resultCallback, Action<BackEndError> errorCallback)
        {
            BackEndHTTP.Post(ServerTimePath, null, false, resultCallback, errorCallback);
        }
    }
}
