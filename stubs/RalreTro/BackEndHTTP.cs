// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// the HTTP side. Posts JSON to the game server with HttpClient, keeps the login session, and hands
// every answer to the game's main loop (UnityEngine.Engine.Post), never on an HTTP thread.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RalreTro.SharedModels;

namespace RalreTro.Internal
{
    public static class BackEndHTTP
    {
        public enum ConnectionCallStatus
        {
            NOT_LOGGED_IN,
            LOGGING_IN,
            AVAILABLE
        }

        /// <summary>The header that carries the session ticket given by "login".</summary>
        public const string SessionHeader = "X-Session-Ticket";
        /// <summary>How long one call may take before it fails with Timeout.</summary>
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(15);

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        static readonly object _lock = new object();
        static HttpClient _client;
        static CancellationTokenSource _killSource = new CancellationTokenSource();
        static volatile string _sessionTicket;
        static volatile bool _loggingIn;
        static volatile int _generation;

        /// <summary>The session of the logged-in player (null before login).</summary>
        public static string SessionTicket { get { return _sessionTicket; } }

        public static ConnectionCallStatus IsClientLoggedIn()
        {
            if (!string.IsNullOrEmpty(_sessionTicket))
                return ConnectionCallStatus.AVAILABLE;
            return _loggingIn ? ConnectionCallStatus.LOGGING_IN : ConnectionCallStatus.NOT_LOGGED_IN;
        }

        internal static void SetLoggingIn(bool value) { _loggingIn = value; }

        internal static void SetSession(string ticket) { _sessionTicket = ticket; }

        /// <summary>Forgets the session: calls that need it wait for the next login.</summary>
        public static void ClearSession()
        {
            BackEndClientAPI.ForgetLogin();
            _sessionTicket = null;
        }

        /// <summary>
        /// A new start of the game in this process (UnityEngine.Engine.Reset): no session and no login, and
        /// the answers of calls still in flight from the last start are dropped.
        /// </summary>
        public static void Reset()
        {
            _generation++;
            ClearSession();
            _loggingIn = false;
            KillHttpObject();
        }

        /// <summary>
        /// Ends the current connection after repeated failures: calls in flight end with a
        /// ConnectionKilled error and the next call opens a new connection. The session is kept.
        /// </summary>
        public static void KillHttpObject()
        {
            HttpClient old;
            CancellationTokenSource oldKill;
            lock (_lock)
            {
                old = _client;
                oldKill = _killSource;
                _client = null;
                _killSource = new CancellationTokenSource();
            }
            try { oldKill.Cancel(); } catch (ObjectDisposedException) { }
            if (old != null)
                old.Dispose();
        }

        static HttpClient Client(out CancellationToken killToken)
        {
            lock (_lock)
            {
                if (_client == null)
                {
                    // The server is on this machine: no proxy from the environment in between.
                    var handler = new SocketsHttpHandler
                    {
                        UseProxy = false,
                        PooledConnectionLifetime = TimeSpan.FromMinutes(2),
                        ConnectTimeout = TimeSpan.FromSeconds(5)
                    };
                    _client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                }
                killToken = _killSource.Token;
                return _client;
            }
        }

        /// <summary>Hands an action to the game's main loop (the next frame).</summary>
        internal static void ToMainThread(Action action)
        {
            UnityEngine.Engine.Post(action);
        }

        /// <summary>
        /// Posts the request (JSON of its public fields, "{}" when null) to the server path and hands the
        /// parsed TResult to resultCallback, or a BackEndError to errorCallback, on the main loop.
        /// onParsed (optional) runs on the HTTP side with the result before the callbacks are queued.
        /// </summary>
        internal static void Post<TResult>(string apiEndpoint, object request, bool sendSession,
            Action<TResult> resultCallback, Action<BackEndError> errorCallback, Action<TResult> onParsed = null,
            Action<BackEndError> onFailed = null)
            where TResult : class
        {
            string url = BackEndSettings.GetFullUrl(apiEndpoint);
            string body = request == null ? "{}" : JsonConvert.SerializeObject(request, JsonSettings);
            string ticket = sendSession ? _sessionTicket : null;
            int generation = _generation;
            Task.Run(() => SendAsync(apiEndpoint, url, body, ticket, generation, resultCallback, errorCallback, onParsed, onFailed));
        }

        static async Task SendAsync<TResult>(string apiEndpoint, string url, string body, string ticket, int generation,
            Action<TResult> resultCallback, Action<BackEndError> errorCallback, Action<TResult> onParsed,
            Action<BackEndError> onFailed)
            where TResult : class
        {
            BackEndError error = null;
            TResult result = null;
            CancellationToken killToken;
            HttpClient client = Client(out killToken);
            using (var timeout = new CancellationTokenSource(RequestTimeout))
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, killToken))
            {
                try
                {
                    using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                    {
                        message.Content = new StringContent(body, Encoding.UTF8, "application/json");
                        if (!string.IsNullOrEmpty(ticket))
                            message.Headers.TryAddWithoutValidation(SessionHeader, ticket);
                        using (HttpResponseMessage response = await client.SendAsync(message, linked.Token).ConfigureAwait(false))
                        {
                            string text = await response.Content.ReadAsStringAsync(linked.Token).ConfigureAwait(false);
                            if (response.IsSuccessStatusCode)
                            {
                                try
                                {
                                    result = JsonConvert.DeserializeObject<TResult>(text, JsonSettings);
                                    if (result == null)
                                        error = MakeError(apiEndpoint, (int)response.StatusCode, response.ReasonPhrase,
                                            "JsonParseError", "The server answered no data", text);
                                }
                                catch (JsonException e)
                                {
                                    error = MakeError(apiEndpoint, (int)response.StatusCode, response.ReasonPhrase,
                                        "JsonParseError", e.Message, text);
                                }
                            }
                            else
                            {
                                error = ServerError(apiEndpoint, response, text);
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    if (killToken.IsCancellationRequested)
                        error = MakeError(apiEndpoint, 0, null, "ConnectionKilled", "The connection was ended", null);
                    else
                        error = MakeError(apiEndpoint, 0, null, "Timeout", "No answer from " + url + " within " + RequestTimeout.TotalSeconds + " s", null);
                }
                catch (ObjectDisposedException)
                {
                    error = MakeError(apiEndpoint, 0, null, "ConnectionKilled", "The connection was ended", null);
                }
                catch (HttpRequestException e)
                {
                    error = MakeError(apiEndpoint, e.StatusCode.HasValue ? (int)e.StatusCode.Value : 0, null,
                        "ConnectionError", "Cannot reach " + url + ": " + e.Message, null);
                }
                catch (Exception e)
                {
                    error = MakeError(apiEndpoint, 0, null, "ConnectionError", e.GetType().Name + ": " + e.Message, null);
                }
            }

            if (generation != _generation)
                return; // a call of the last start: its player is gone
            if (error == null && onParsed != null)
                onParsed(result);
            if (error != null && onFailed != null)
                onFailed(error);

            if (error == null)
            {
                if (resultCallback != null)
                    ToMainThread(() => resultCallback(result));
            }
            else if (errorCallback != null)
            {
                ToMainThread(() => errorCallback(error));
            }
        }

        internal static BackEndError MakeError(string apiEndpoint, int code, string status, string error, string message, string body)
        {
            return new BackEndError
            {
                ApiEndpoint = apiEndpoint,
                HttpCode = code,
                HttpStatus = status,
                Error = error,
                ErrorMessage = message,
                ResponseBody = body
            };
        }

#pragma warning disable 0649 // filled by Newtonsoft.Json
        [Serializable]
        class ServerErrorBody
        {
            public int code;
            public string status;
            public string error;
            public string errorMessage;
        }
#pragma warning restore 0649

        static BackEndError ServerError(string apiEndpoint, HttpResponseMessage response, string text)
        {
            ServerErrorBody parsed = null;
            try { parsed = JsonConvert.DeserializeObject<ServerErrorBody>(text, JsonSettings); }
            catch (JsonException) { }
            string status = response.ReasonPhrase;
            string error = response.StatusCode.ToString();
            string message = text;
            if (parsed != null)
            {
                if (!string.IsNullOrEmpty(parsed.status)) status = parsed.status;
                if (!string.IsNullOrEmpty(parsed.error)) error = parsed.error;
                if (!string.IsNullOrEmpty(parsed.errorMessage)) message = parsed.errorMessage;
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized && !string.IsNullOrEmpty(_sessionTicket))
            {
                // The server forgot this session (it was restarted): log in again with the same ids.
                _sessionTicket = null;
                BackEndClientAPI.Relogin();
            }
            return MakeError(apiEndpoint, (int)response.StatusCode, status, error, message, text);
        }
    }
}
