// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// where the game server is. The base URL comes from the environment variable MAGNATE_SERVER
// (default http://127.0.0.1:5080/, the game-server stand-in on this machine).
using System;

namespace RalreTro
{
    public static class BackEndSettings
    {
        public const string ServerVariable = "MAGNATE_SERVER";
        public const string DefaultServer = "http://127.0.0.1:5080/";

        static string _baseUrl;

        /// <summary>
        /// The base URL of the game server, ending in '/'. Read from MAGNATE_SERVER each time unless set
        /// here (a test that starts its own server may set it; null goes back to the variable).
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                string url = _baseUrl;
                if (string.IsNullOrEmpty(url))
                    url = Environment.GetEnvironmentVariable(ServerVariable);
                if (string.IsNullOrEmpty(url))
                    url = DefaultServer;
                url = url.Trim();
                if (!url.EndsWith("/"))
                    url += "/";
                return url;
            }
            set { _baseUrl = value; }
        }

        /// <summary>The full URL of an API path, e.g. "health" or "ranking/friends".</summary>
        public static string GetFullUrl(string apiCall)
        {
            return BaseUrl + (apiCall ?? string.Empty).TrimStart('/');
        }
    }
}
