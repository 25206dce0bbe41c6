/*
 * Exposes the game's backend endpoints as one static method each. Every method forwards to
 * BackEndClientAPI.CheckApiCall with a relative path, the request model, the two callbacks and
 * AuthType.LoginSession, and returns nothing. The type argument tells CheckApiCall which result
 * model to hand to resultCallback, and failures come back through errorCallback as a BackEndError.
 * Methods without a request parameter pass null as the request. The paths are in the same relative
 * form as the "health" path the controller passes to BackEndSettings.GetFullUrl.
 */
using System;
using RalreTro;
using RalreTro.ClientModels;
using RalreTro.Internal;

public static class MagnateClientAPI{

	/// <summary>
	/// Sends eventid, eventgroup and numresults from RankingRequest; the leaderboard comes back as
	/// RankingItemResult rows, the same result type GetRankingFriends uses.
	/// </summary>
	public static void GetRanking(RankingRequest request, Action<RankingResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<RankingResult>("ranking", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Same request and result types as GetPosition but a different path, so a caller tells the two
	/// apart only by which method it calls.
	/// </summary>
	public static void GetLastRankingPosition(RankingPositionRequest request, Action<RankingPositionResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<RankingPositionResult>("history/position", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Restricts the ranking to the int ids in RankingFriends; the reply has the same shape as
	/// GetRanking's, so one handler can serve both.
	/// </summary>
	public static void GetRankingFriends(RankingFriends request, Action<RankingResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<RankingResult>("ranking/friends", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetPosition(RankingPositionRequest request, Action<RankingPositionResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<RankingPositionResult>("ranking/position", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// UpdateScoreResult carries an eventgroup, the same field that RankingRequest,
	/// RankingPositionRequest and RankingFriends send.
	/// </summary>
	public static void UpdateUserScore(UpdateScore request, Action<UpdateScoreResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<UpdateScoreResult>("userscore", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetRankingTotalPlayers(GetTotalPlayersRequest request, Action<GetTotalPlayersResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<GetTotalPlayersResult>("ranking/totalPlayers", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// GetEventInfo and GetEventStatus share EventRequest but read into different models: a list of
	/// EventItem entries versus a single int status.
	/// </summary>
	public static void GetEventInfo(EventRequest request, Action<EventResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<EventResult>("events", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetEventStatus(EventRequest request, Action<EventStatusResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<EventStatusResult>("events/status", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// ErrorReportResult adds no fields of its own, so the success callback carries only what
	/// BackEndResultCommon holds.
	/// </summary>
	public static void ReportError(ErrorReportRequest request, Action<ErrorReportResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<ErrorReportResult>("client/ReportError", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetUserChallenges(ChallengeRequest request, Action<ChallengeResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<ChallengeResult>("user/get/challenges", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Writes one challenge's value, keyed by beuid, eventid and challengeid; the reply is the
	/// generic CommonResult.
	/// </summary>
	public static void UpdateUserChallenge(UpdateChallengeRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/update/challenges", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// The profile travels as a single string both ways: ProfilePutRequest.profile on write and
	/// ProfileGetResponse.profile on read.
	/// </summary>
	public static void ProfilePut(ProfilePutRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("profile/put", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void ProfileGet(ProfileGetRequest request, Action<ProfileGetResponse> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<ProfileGetResponse>("profile/get", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// No request model is sent; PlayerDataResponse bundles the account identifiers, UserData, IAP
	/// receipts and live-op ids in one reply.
	/// </summary>
	public static void GetPlayerData(Action<PlayerDataResponse> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<PlayerDataResponse>("user/get/data", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void UpdatePlayerData(PlayerDataRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/update/data", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Like the other parameterless calls, this passes null as the request and gets back only a
	/// CommonResult.
	/// </summary>
	public static void InitPriority(Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/init/priority", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void DeleteAllChips(Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("chips/deleteAll", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Takes the Chip model itself as the request instead of a dedicated request wrapper.
	/// </summary>
	public static void SendChip(Chip request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("chips/send", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Unlike the single-chip calls, this one returns its own MultipleChipsResult rather than
	/// CommonResult.
	/// </summary>
	public static void SendMultipleChips(MultipleChipsRequest request, Action<MultipleChipsResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<MultipleChipsResult>("chips/multiple", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void CollectChip(CollectChipRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("chips/collect", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Parameterless: a null request, with the reply delivered as the GetChips model.
	/// </summary>
	public static void GetChips(Action<GetChips> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<GetChips>("chips/get", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void SendFriendRequest(SendRequestFriendRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("friend/request/send", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void UpdateFriendRequest(UpdateRequestFriendRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("friend/request/update", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Accepts the base BackEndRequestCommon type, so any request model compiles here; no other
	/// method in this class takes the base type directly.
	/// </summary>
	public static void GetFriendRequest(RalreTro.SharedModels.BackEndRequestCommon request, Action<GetRequestFriendResponse> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<GetRequestFriendResponse>("friend/request/get", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Friend info and friend ids come from separate endpoints, each with its own request and
	/// result model.
	/// </summary>
	public static void FriendInfoRequest(FriendsInfoRequest request, Action<FriendsInfoResponse> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<FriendsInfoResponse>("friend/info/get", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetFriendsID(GetFriendsIDRequest request, Action<GetFriendsIDResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<GetFriendsIDResult>("friend/get/id", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Both receipt calls report back only through CommonResult, whose own field is the string
	/// result.
	/// </summary>
	public static void AddIAPReceipt(AddIAPReceiptRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/add/iap", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void ValidateReceipt(ValidateReceiptRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("receipt/validate", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// GetLiveOps needs no request, while BuyLiveOp identifies the live op with a LiveOpBDId model.
	/// </summary>
	public static void GetLiveOps(Action<LiveOpsResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<LiveOpsResult>("liveops/get", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void BuyLiveOp(LiveOpBDId request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("liveops/buy", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// SearchName and SearchDuplicated answer through CommonResult, so the outcome sits in its
	/// result string or in the BackEndResultCommon members.
	/// </summary>
	public static void SearchName(SearchNameRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/name/search", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetDeals(GetDealsRequest request, Action<GetDealsResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<GetDealsResult>("deals/get", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void SearchDuplicated(SearchDuplicateRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/duplicate", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Deletion, device and first-play updates all go to paths under user/ and return CommonResult.
	/// </summary>
	public static void DeleteUser(DeleteUserRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/delete/data", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void UpdateDevice(UpdateDeviceRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/update/device", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void UpdateFirstPlay(UpdateFirstPlay request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/update/firstplay", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Passes null as the request, so the path alone identifies the change.
	/// </summary>
	public static void UpdateFBLogout(Action<CommonResult> resultCallback, Action<BackEndError> errorCallback){
		BackEndClientAPI.CheckApiCall<CommonResult>("user/update/fblogout", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// The three config calls each read into a different model: AppConfiguration here,
	/// EventConfResponse and CommonResult below.
	/// </summary>
	public static void GetAppConf(Action<AppConfiguration> resultCallback, Action<BackEndError> errorCallback)
	{
		BackEndClientAPI.CheckApiCall<AppConfiguration>("app/conf", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	public static void GetEventConf(GameConfRequest request,Action<EventConfResponse> resultCallback, Action<BackEndError> errorCallback)
	{
		BackEndClientAPI.CheckApiCall<EventConfResponse>("config/event", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Takes the same GameConfRequest as GetEventConf; the two differ only in path and result type.
	/// </summary>
	public static void GetAppXML(GameConfRequest request,Action<CommonResult> resultCallback, Action<BackEndError> errorCallback)
	{
		BackEndClientAPI.CheckApiCall<CommonResult>("config/xml", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Parameterless like GetLiveOps: a null request and a ShopInvestmentsResult reply.
	/// </summary>
	public static void GetShopInvestments(Action<ShopInvestmentsResult> resultCallback, Action<BackEndError> errorCallback)
	{
		BackEndClientAPI.CheckApiCall<ShopInvestmentsResult>("shopinvestments/get", null, resultCallback, errorCallback, AuthType.LoginSession);
	}
	/// <summary>
	/// Built exactly like the other calls, with login-session auth and a CommonResult reply for an
	/// ActionLogSaveRequest.
	/// </summary>
	public static void SaveActionLog(ActionLogSaveRequest request, Action<CommonResult> resultCallback, Action<BackEndError> errorCallback)
	{
		BackEndClientAPI.CheckApiCall<CommonResult>("saveActionLog", request, resultCallback, errorCallback, AuthType.LoginSession);
	}
} 
