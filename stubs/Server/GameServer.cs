// Stands in for the game server of Magnate (the RalreTro backend): plain HTTP on 127.0.0.1 with
// System.Net.HttpListener. Every path of MagnateClientAPI plus "login", "health" and "time" is
// answered with JSON whose field names are those of the client's models (CommonModels.cs,
// ClientModels.cs). What clients send is kept in memory (Store.cs) and answered from; events, live
// ops, deals and event configurations come from the data folder, dated from now.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace MagnateServer
{
    public sealed class GameServer
    {
        public const string SessionHeader = "X-Session-Ticket";

        readonly HttpListener _listener;
        readonly Thread _thread;
        readonly Store _store;
        volatile bool _running;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string DataFolder { get { return _store.Data.Folder; } }
        /// <summary>The state of the server (players, scores, chips...), for tests.</summary>
        public Store State { get { return _store; } }

        GameServer(HttpListener listener, int port, Store store)
        {
            _listener = listener;
            Port = port;
            _store = store;
            _running = true;
            _thread = new Thread(Loop) { IsBackground = true, Name = "MagnateServer:" + port };
            _thread.Start();
        }

        /// <summary>Starts a server on 127.0.0.1:port (0 = a free port). Data from MAGNATE_SERVER_DATA
        /// or the data folder beside this program.</summary>
        public static GameServer Start(int port)
        {
            return Start(port, null);
        }

        public static GameServer Start(int port, string dataFolder)
        {
            var store = new Store(GameData.Load(dataFolder));
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                    return new GameServer(listener, p, store);
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 10)
                        throw;
                }
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int p = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return p;
        }

        public void Stop()
        {
            if (!_running)
                return;
            _running = false;
            try { _listener.Stop(); } catch (Exception) { }
            try { _listener.Close(); } catch (Exception) { }
        }

        void Loop()
        {
            while (_running)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    if (!_running)
                        return;
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            int code = 200;
            string body;
            try
            {
                string path = context.Request.Url.AbsolutePath.Trim('/');
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    text = reader.ReadToEnd();
                JsonObject request = null;
                if (!string.IsNullOrWhiteSpace(text))
                    request = JsonNode.Parse(text) as JsonObject;
                if (request == null)
                    request = new JsonObject();
                string ticket = context.Request.Headers[SessionHeader];
                body = _store.Answer(path, request, ticket).ToJsonString();
            }
            catch (ApiException e)
            {
                code = e.Code;
                body = ErrorBody(e.Code, e.Error, e.Message);
            }
            catch (JsonException e)
            {
                code = 400;
                body = ErrorBody(400, "InvalidJson", e.Message);
            }
            catch (Exception e)
            {
                code = 500;
                body = ErrorBody(500, "InternalError", e.GetType().Name + ": " + e.Message);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = code;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        static string ErrorBody(int code, string error, string message)
        {
            var o = new JsonObject
            {
                ["code"] = code,
                ["status"] = ((HttpStatusCode)code).ToString(),
                ["error"] = error,
                ["errorMessage"] = message
            };
            return o.ToJsonString();
        }
    }

    /// <summary>An error answer: HTTP code, short name, message.</summary>
    public sealed class ApiException : Exception
    {
        public readonly int Code;
        public readonly string Error;

        public ApiException(int code, string error, string message) : base(message)
        {
            Code = code;
            Error = error;
        }
    }
}
