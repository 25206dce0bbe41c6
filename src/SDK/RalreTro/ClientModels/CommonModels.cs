/*
 * Defines the serializable request and result models for the ranking, challenge, event,
 * error-report, profile and player-data calls in MagnateClientAPI. Every request model here
 * derives from BackEndRequestCommon and every result model from BackEndResultCommon. Row types
 * such as RankingItemResult, Challenge, Rewards, EventItem, EventRewardItem and UserData stand
 * alone and appear here only inside results. The models hold public fields and no logic.
 */
using System;
using System.Collections.Generic;
using RalreTro.SharedModels;

namespace RalreTro.ClientModels{

    [Serializable]
    public class CommonResult : BackEndResultCommon
    {
        /// <summary>
        /// The only own field of the reply type that many MagnateClientAPI calls share.
        /// </summary>
        public string result;
    }


    [Serializable]
    public class RankingRequest : BackEndRequestCommon
    {
        public string eventid;
        public int eventgroup;
        /// <summary>
        /// How many leaderboard rows the ranking call asks for.
        /// </summary>
        public int numresults;
    }

    [Serializable]
    public class RankingResult : BackEndResultCommon
    {
        public List<RankingItemResult> leaderboard;
    }
    [Serializable]
    public class RankingItemResult
    {
        public int id;
        public string username;
        /// <summary>
        /// A double, matching UpdateScore.amount, the score that is sent.
        /// </summary>
        public double amount;
        public int badge;
        public int lastposition;
    }
    //---------------

    [Serializable]
    public class RankingPositionRequest : BackEndRequestCommon
    {
        public string beuid;
        public string eventid;
        public int eventgroup;
    }

    [Serializable]
    public class RankingPositionResult: BackEndResultCommon
    {
        public int position;
    }
    //--------------

    [Serializable]
    public class RankingFriends : BackEndRequestCommon
    {
        public string eventid;
        public int eventgroup;
        /// <summary>
        /// Friend ids are ints, the same type as RankingItemResult.id, unlike the string beuid used
        /// by the position and score requests.
        /// </summary>
        public int[] ids;
    }
    //--------------
    [Serializable]
        public class UpdateScore : BackEndRequestCommon
    {
        public string beuid;
        public string username;
        public string eventid;
        public double amount;
        public int badge;
    }
    [Serializable]
    public class UpdateScoreResult : BackEndResultCommon
    {
        public int eventgroup;
    }


    //-----------
    [Serializable]
        public class GetTotalPlayersRequest : BackEndRequestCommon
    {
        public string eventid;
    }
    [Serializable]
    public class GetTotalPlayersResult : BackEndResultCommon
    {
        public int totalplayers;
    }
    
        //----------
        [Serializable]
    public class ChallengeRequest : BackEndRequestCommon
    {
        public string beuid;
        public string eventid;
    }
    [Serializable]
    public class ChallengeResult : BackEndResultCommon
    {
        public List<Challenge> challenges;
    }
     [Serializable]
    public class Challenge
    {
        public string challengeid;
        public int priority;
        public string type;
        /// <summary>
        /// Both counters are ints; UpdateChallengeRequest carries a single int value for one
        /// challengeid.
        /// </summary>
        public int value;
        public int currentvalue;
        public string langtoken;
        /// <summary>
        /// Each reward is a type string plus an int value; events use EventRewardItem, which adds
        /// an int id.
        /// </summary>
        public List<Rewards> rewards;
    }
     [Serializable]
    public class Rewards
    {
        public string type;
        public int value;
    }

    //----------
    [Serializable]
    public class UpdateChallengeRequest : BackEndRequestCommon
    {
        public string beuid;
        public string eventid;
        public string challengeid;
        public int value;
    }
    //----------
    [Serializable]
    public class EventRequest : BackEndRequestCommon
    {
        public string eventid;
        public string type;
    }
    [Serializable]
    public class EventResult : BackEndResultCommon
    {
        public List<EventItem> events;
    }
    [Serializable]
    public class EventItem
    {
        public int id;
        public string eventid;
        public string jsonid;
        public int jsonversion;
        public string type;
        public bool ispremiumevent;
        public int premiumprice;
        public bool active;
        /// <summary>
        /// The event window is held as two DateTime fields.
        /// </summary>
        public DateTime dateinit;
        public DateTime dateend;
        public List<EventRewardItem> rewards;
    }
    [Serializable]
    public class EventRewardItem
    {
        public int id;
        public string type;
        public int value;
    }
    [Serializable]
    public class EventStatusResult : BackEndResultCommon
    {
        /// <summary>
        /// A single int code; these models define no meaning for its values.
        /// </summary>
        public int status;
    }
    //-----------

    [Serializable]
    public class ErrorReportRequest : BackEndRequestCommon
    {
        public string beuid;
        public string version;
        public string errormessage;
        public string function;
        public string type;
    }
    [Serializable]
    public class ErrorReportResult : BackEndResultCommon{}
    //---------
    [Serializable]
    public class ProfilePutRequest : BackEndRequestCommon
    {
        public string beuid;
        public string profile;
    }

    //---------
    [Serializable]
    public class ProfileGetRequest : BackEndRequestCommon
    {
        public string beuid;
    }
    [Serializable]
    public class ProfileGetResponse : BackEndResultCommon
    {
        public string profile;
    }
    //-------

    [Serializable]
    public class PlayerDataResponse : BackEndResultCommon
    {
        public int id;
        public string beuid;
        public string name;
        public string fbid;
        public string gcuid;
        public string gpuid;
        public string deviceid;
        public string ddnaid;
        public string email;
        public string userAB;
        public DateTime created_at;

        /// <summary>
        /// Nested player state sits beside two lists, iapreceipts and liveops, each of which can
        /// hold several entries.
        /// </summary>
        public UserData userdata;
        public List<UserIAPs> iapreceipts;
        public List<LiveOpId> liveops;
    }
    [Serializable]
    public class UserData{
        public int multiplier;
        public int diamonds;
        public int admultiplier;
        public int chips;
        public bool onlinePriority;
        /// <summary>
        /// liveop_lasplay is the only DateTime in UserData; the other live-op fields are ints
        /// except liveop_whenspent, a double, and onlinePriority above is its only bool.
        /// </summary>
        public DateTime liveop_lasplay;
        public double liveop_whenspent;
        public int liveop_howmuch;
        public int liveop_spender;
        public int liveop_consecutivedays;
        public int liveop_numads;
        public int liveop_daysplayer;
		public int liveop_daysinactive;
    }
}
