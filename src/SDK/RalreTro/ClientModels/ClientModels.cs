using System;
using System.Collections.Generic;
using RalreTro.SharedModels;

// The request and result models that MagnateClientAPI, RalreTroAPIRequests and the game name but
// CommonModels.cs lacks. Field names are the JSON names the game server uses.
// CommonResult.result conventions of the server: "OK" when done; otherwise a word saying why not
// ("NOT_FOUND", "PENDING", "ALREADY_COLLECTED", "INVALID"); search answers are described below.
namespace RalreTro.ClientModels{

    //---------- Player data (user/get/data answers PlayerDataResponse)
    [Serializable]
    public class PlayerDataRequest : BackEndRequestCommon
    {
        // Only the fields that are set (not null) are stored.
        public string name;
        public string fbid;
        public string gcuid;
        public string gpuid;
        public string ddnaid;
        public string email;
        public string userAB;
        public UserData userdata;
    }
    [Serializable]
    public class UserIAPs
    {
        public string productid;
        public string transactionid;
        public DateTime date;
    }
    [Serializable]
    public class LiveOpId
    {
        public string liveop_id;
        public DateTime date;
    }

    //---------- Chips (gifts between friends)
    // status: Renmera_script.CHIP_STATUS (0 waiting to be collected, 1 collected).
    [Serializable]
    public class Chip : BackEndRequestCommon
    {
        public int id;
        public int sender_id;
        public int destiny_id;
        public int numchips;
        public int status;
        public double time_expires;
        public double time_collect_expires;
    }
    [Serializable]
    public class MultipleChipsRequest : BackEndRequestCommon
    {
        public List<int> ids;          // destiny ids (Friend.id)
        public int numchips;
        public double time_expires;
        public double time_collect_expires;
    }
    [Serializable]
    public class MultipleChipsResult : BackEndResultCommon
    {
        public int numsent;
        public List<Chip> chips;
    }
    [Serializable]
    public class CollectChipRequest : BackEndRequestCommon
    {
        public int id;
    }
    [Serializable]
    public class GetChips : BackEndResultCommon
    {
        public List<Chip> received;     // chips sent to me, not collected yet
        public List<Chip> sent;         // the last chip I sent to each friend
    }

    //---------- Friends and friend requests
    [Serializable]
    public class Friend
    {
        public int id;
        public string beuid;
        public string name;
        public string fbid;
        public string gpuid;
    }
    // status: 0 pending, 1 accepted, 2 deleted.
    [Serializable]
    public class Request
    {
        public int id;
        public Friend sender;
        public Friend receiver;
        public int status;
    }
    // friend/request/send: result "OK", "NOT_FOUND" (no player by that name or beuid) or "PENDING"
    // (a request between the two is already waiting, or they are friends already).
    [Serializable]
    public class SendRequestFriendRequest : BackEndRequestCommon
    {
        public string name;
        public string beuid;
    }
    // friend/request/update: accept = true makes the two players friends; false deletes the request.
    [Serializable]
    public class UpdateRequestFriendRequest : BackEndRequestCommon
    {
        public int id;
        public string beuid;
        public bool accept;
    }
    [Serializable]
    public class GetRequestFriendResponse : BackEndResultCommon
    {
        public List<Request> sent;
        public List<Request> received;
        public List<Friend> friends;
    }
    // friend/info/get: the friends with these ids (all my friends when ids is empty).
    [Serializable]
    public class FriendsInfoRequest : BackEndRequestCommon
    {
        public List<int> ids;
    }
    [Serializable]
    public class FriendsInfoResponse : BackEndResultCommon
    {
        public List<Friend> friends;
    }
    // friend/get/id: the ids of my friends plus the players whose fbid is in fbids.
    [Serializable]
    public class GetFriendsIDRequest : BackEndRequestCommon
    {
        public List<string> fbids;
    }
    [Serializable]
    public class GetFriendsIDResult : BackEndResultCommon
    {
        public List<int> ids;
    }
    // user/name/search: result = beuid of the player with that name, "" when none.
    [Serializable]
    public class SearchNameRequest : BackEndRequestCommon
    {
        public string name;
    }
    // user/duplicate: result "true" when another player already has that name, else "false".
    [Serializable]
    public class SearchDuplicateRequest : BackEndRequestCommon
    {
        public string name;
    }

    //---------- Deals
    [Serializable]
    public class GetDealsRequest : BackEndRequestCommon
    {
        public int businesslevel;
    }
    [Serializable]
    public class GetDealsResult : BackEndResultCommon
    {
        public List<Deal> deals;
    }
    [Serializable]
    public class Deal
    {
        public string dealtoken;
        public int businesindex;
        public int price;
        public double duration;
        public float booster;
    }

    //---------- Live ops
    [Serializable]
    public class LiveOpsResult : BackEndResultCommon
    {
        public List<LiveOp> liveops;
    }
    [Serializable]
    public class LiveOp
    {
        public string id;
        public string liveop_id;
        public string level;
        public string type;
        public string title_token;
        public string onlyforids;
        public int uses;
        public int duration_hours;
        public int duration_minutes;
        public int duration_seconds;
        public LiveOpPrice price;
        public List<LiveOpCondition> conditions;
        public List<LiveOpReward> rewards;
        [NonSerialized]
        public string DescriptionText;
    }
    [Serializable]
    public class LiveOpPrice
    {
        public int diamonds;
        public string tier;
        public int discount_number;
        public string iap_id;
    }
    [Serializable]
    public class LiveOpCondition
    {
        public string type;
        public LiveOpPivot pivot;
    }
    [Serializable]
    public class LiveOpReward
    {
        public string type;
        public LiveOpPivot pivot;
    }
    [Serializable]
    public class LiveOpPivot
    {
        public int value;
    }
    [Serializable]
    public class LiveOpBDId : BackEndRequestCommon
    {
        public string id;
    }

    //---------- Purchases (the server refuses every receipt: result "INVALID")
    [Serializable]
    public class AddIAPReceiptRequest : BackEndRequestCommon
    {
        public string productid;
        public string transactionid;
        public string receipt;
        public double price;
        public string currency;
    }
    [Serializable]
    public class ValidateReceiptRequest : BackEndRequestCommon
    {
        public string productid;
        public string transactionid;
        public string receipt;
    }

    //---------- Configuration
    // config/event answers EventConfResponse (json and xml in Base64); config/xml answers the XML in
    // Base64 as CommonResult.result.
    [Serializable]
    public class GameConfRequest : BackEndRequestCommon
    {
        public string jsonid;
        public int version;
    }
    [Serializable]
    public class EventConfResponse : BackEndResultCommon
    {
        public string jsonid;
        public int version;
        public string json;
        public string xml;
    }
    [Serializable]
    public class AppConfiguration : BackEndResultCommon
    {
        public string version;
    }
    [Serializable]
    public class ShopInvestmentsResult : BackEndResultCommon
    {
        public List<ShopInvestment> investments;
    }
    [Serializable]
    public class ShopInvestment
    {
        public string id;
        public string type;
        public int price;
        public int value;
    }

    //---------- Account
    [Serializable]
    public class DeleteUserRequest : BackEndRequestCommon
    {
        public string beuid;
    }
    [Serializable]
    public class UpdateDeviceRequest : BackEndRequestCommon
    {
        public string deviceid;
        public string platform;
    }
    [Serializable]
    public class UpdateFirstPlay : BackEndRequestCommon
    {
        public string eventid;
        public double firstplay;
    }
    [Serializable]
    public class ActionLogSaveRequest : BackEndRequestCommon
    {
        public string action;
        public string type;
        public string log;
    }
}
