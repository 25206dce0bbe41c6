// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// the error handed to every error callback (connection failures, HTTP errors, server error bodies,
// answers that are not the expected JSON).
using System;
using System.Text;

namespace RalreTro
{
    public class BackEndError
    {
        /// <summary>The API path that was called.</summary>
        public string ApiEndpoint;
        /// <summary>HTTP status code; 0 when no answer came (no server, timeout, connection ended).</summary>
        public int HttpCode;
        public string HttpStatus;
        /// <summary>A short error name: ConnectionError, Timeout, ConnectionKilled, NotLoggedIn,
        /// JsonParseError, or the "error" of the server's answer.</summary>
        public string Error;
        public string ErrorMessage;
        /// <summary>The raw body the server answered, when there was one.</summary>
        public string ResponseBody;

        public override string ToString()
        {
            return GenerateErrorReport();
        }

        public string GenerateErrorReport()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(ApiEndpoint))
                sb.Append(ApiEndpoint).Append(": ");
            if (HttpCode != 0)
                sb.Append(HttpCode).Append(' ');
            if (!string.IsNullOrEmpty(HttpStatus))
                sb.Append(HttpStatus).Append(' ');
            if (!string.IsNullOrEmpty(Error))
                sb.Append('[').Append(Error).Append("] ");
            sb.Append(ErrorMessage ?? string.Empty);
            return sb.ToString().Trim();
        }
    }
}
