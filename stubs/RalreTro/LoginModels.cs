// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// the models of the SDK's own calls, login and server time.
using System;
using RalreTro.SharedModels;

namespace RalreTro
{
    /// <summary>Sent to "login": the device and the login id the game saved (PlayerPrefs "magnateloginid").</summary>
    [Serializable]
    public class LoginRequest : BackEndRequestCommon
    {
        public string deviceid;
        public string loginid;
    }

    /// <summary>Answer of "login": the player's id and backend user id, and the session of the calls that follow.</summary>
    [Serializable]
    public class LoginResult : BackEndResultCommon
    {
        public int id;
        public string beuid;
        public string sessionticket;
        public bool newlycreated;
    }

    /// <summary>Answer of "time": the server's clock (UTC) and the same instant in Unix seconds.</summary>
    [Serializable]
    public class GetServerTimeResult : BackEndResultCommon
    {
        public DateTime time;
        public double timestamp;
    }
}
