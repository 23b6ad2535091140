/*
 * Adapts the game's server actions to Unity coroutines over one shared ZaldatraServer connection.
 * Each method builds a Hashtable of named arguments, asks the server object for a request, and
 * yields it so the calling coroutine waits for the reply. Replies are first checked by
 * IsResponseValid, which broadcasts an error message and stops the coroutine on failure. Most
 * calls route through callAPI, which logs the reply, dispatches it to AbstractManagers and then
 * wraps it for an optional callback. A few calls parse into typed responses themselves, and the
 * guild and chat calls hand off to SendAPI instead.
 */
using DorvaDex;
using DorvaDex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps one ZaldatraServer, and every call on this instance goes through it with the credentials it
/// was given.
/// </summary>
public class TyrantMobileService : IGameService
{
	/// <summary>
	/// The single server connection every call in this class uses; it is assigned in both
	/// constructors and never replaced, so changing credentials later affects all subsequent calls.
	/// </summary>
	private ZaldatraServer _server;

	/// <summary>
	/// Creates the connection without credentials; SetCredentials must be called before any call
	/// that needs them.
	/// </summary>
	public TyrantMobileService(string url)
	{
		_server = new ZaldatraServer(url);
	}

	/// <summary>
	/// Same as the URL-only constructor, then applies the credentials at once, so no call from this
	/// instance goes out without them.
	/// </summary>
	public TyrantMobileService(string url, string userID, string password)
	{
		_server = new ZaldatraServer(url);
		SetCredentials(userID, password);
	}

	/// <summary>
	/// Forwards to the server object, so credentials set here apply to every request made after
	/// this point, including ones built by coroutines already created but not yet started.
	/// </summary>
	public void SetCredentials(string userID, string password)
	{
		_server.SetCredentials(userID, password);
	}

	/// <summary>
	/// Shared gate after every yielded request: a transport error is reported on
	/// CONNECTION_WWW_ERROR, and an empty body on CONNECTION_BAD_RESPONSE. Returning false makes
	/// the caller stop without invoking its callback, so the broadcast is the only failure signal.
	/// </summary>
	private bool IsResponseValid(WWW www)
	{
		if (www.error != null)
		{
			Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
			return false;
		}
		// Checked only when there was no transport error, so a reply has to both arrive and carry
		// text before it is parsed as JSON.
		if (string.IsNullOrEmpty(www.text))
		{
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Generic path for most calls: because this is an iterator, nothing is sent until the returned
	/// enumerator is first advanced, for example by StartCoroutine. On a valid reply it logs,
	/// dispatches, and then calls back; callback may be null.
	/// </summary>
	public IEnumerator callAPI(string apiName, Hashtable args, APICallback callback = null)
	{
		WWW www = _server.CallAPI(apiName, args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("API:" + apiName + " responded with: " + www.text);
		JSONObject json = new JSONObject(www.text);
		// The dispatch runs before the callback, so by the time the callback sees the response,
		// AbstractManagers has already been handed the same JSON.
		AbstractManagers.DispatchAPIResponse(json);
		// With no callback, the reply still reaches AbstractManagers; only the APIResponse wrapper
		// is skipped.
		if (callback != null)
		{
			APIResponse response = new APIResponse(json);
			callback(response);
		}
	}

	/// <summary>
	/// Requests init with no arguments and, unlike the typed calls further down, also dispatches
	/// the JSON before building InitResponse. callback is invoked without a null check, so it must
	/// be supplied.
	/// </summary>
	public IEnumerator InitGame(CallbackInitGame callback)
	{
		WWW www = _server.CallAPI("init", null, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("init responsed with: " + www.text);
		JSONObject json = new JSONObject(www.text);
		// Dispatch happens before InitResponse is built, keeping the same order as callAPI.
		AbstractManagers.DispatchAPIResponse(json);
		InitResponse response = new InitResponse(json);
		callback(response);
	}

	/// <summary>
	/// Sends the token and only logs the reply; there is no callback and the reply is not
	/// dispatched, so a failure shows up only through IsResponseValid's broadcast.
	/// </summary>
	public IEnumerator setDeviceToken(string deviceToken)
	{
		Hashtable args = new Hashtable();
		args.Add("device_token", deviceToken);
		WWW www = _server.CallAPI("setDeviceToken", args, true);
		yield return www;
		if (IsResponseValid(www))
		{
			Debug.Log("set device token responsed with: " + www.text);
		}
	}

	/// <summary>
	/// Same flow as InitGame against the update endpoint, and the reply is parsed into the same
	/// InitResponse type and callback type.
	/// </summary>
	public IEnumerator UpdateGame(CallbackInitGame callback)
	{
		WWW www = _server.CallAPI("update", null, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("update responsed with: " + www.text);
		JSONObject json = new JSONObject(www.text);
		AbstractManagers.DispatchAPIResponse(json);
		InitResponse response = new InitResponse(json);
		callback(response);
	}

	/// <summary>
	/// The int value is sent as a number alongside the flag name. The reply is wrapped without
	/// being logged or dispatched to AbstractManagers, and callback must be non-null.
	/// </summary>
	public IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag callback)
	{
		Hashtable args = new Hashtable();
		args.Add("flag", flag);
		args.Add("value", value);
		WWW www = _server.CallAPI("setUserFlag", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		SetUserFlagResponse response = new SetUserFlagResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Always sends the device model and OS string, then parses the reply into
	/// GetUserAccountResponse without dispatching it. callback must be non-null.
	/// </summary>
	public IEnumerator GetUserAccount(CallbackGetUserAccount callback)
	{
		Hashtable args = new Hashtable();
		args.Add("device_type", SystemInfo.deviceModel);
		args.Add("os_version", SystemInfo.operatingSystem);
		KongregateAPI kongregate = KongregateAPI.GetAPI();
		// kong_vars is added only when the Kongregate API exists, is ready and the user is not a
		// guest; in every other case the request simply omits that key.
		if (kongregate != null && kongregate.IsReady() && !kongregate.Services.IsGuest())
		{
			args.Add("kong_vars", kongregate.Analytics.GetAutoPropertiesJSON());
		}
		WWW www = _server.CallAPI("getUserAccount", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("get user account responded with: " + www.text);
		GetUserAccountResponse response = new GetUserAccountResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Takes no arguments; the reply is logged and parsed into GetVersionResponse without dispatch,
	/// and callback must be non-null.
	/// </summary>
	public IEnumerator GetVersionNumber(CallbackGetVersionNumber callback)
	{
		WWW www = _server.CallAPI("getVersionNumber", null, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("get version number responded with: " + www.text);
		GetVersionResponse response = new GetVersionResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Not an iterator itself, so it returns callAPI's enumerator directly. The request is sent
	/// only when that enumerator is run.
	/// </summary>
	public IEnumerator GetUserData(APICallback callback)
	{
		return callAPI("getUserData", new Hashtable(), callback);
	}

	/// <summary>
	/// Sends the three values as category, sub_category and item_id. The reply is only validated,
	/// with nothing logged, parsed or called back.
	/// </summary>
	public IEnumerator LogEvent(string eventName, string subcat, string item_id)
	{
		Hashtable args = new Hashtable();
		args.Add("category", eventName);
		args.Add("sub_category", subcat);
		args.Add("item_id", item_id);
		WWW www = _server.CallAPI("recordEvent", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
	}

	/// <summary>
	/// Adds category to the caller's own Hashtable, so the table is changed after the call.
	/// Hashtable.Add throws if it already has a category key, which means the same table cannot be
	/// reused for a second call.
	/// </summary>
	public IEnumerator LogEvent(string eventName, Hashtable args)
	{
		args.Add("category", eventName);
		WWW www = _server.CallAPI("recordEvent", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
	}

	/// <summary>
	/// Serialises the slot-to-card table into a JSON object string and sends it as units. The reply
	/// is wrapped without dispatch, and callback must be non-null.
	/// </summary>
	public IEnumerator SetDeckCards(int deckID, Hashtable cards, bool makeActive, APICallback callback)
	{
		Hashtable args = new Hashtable();
		string cardArray = "{";
		int i = 0;
		// Each pair becomes "slot":"card" with both sides quoted as strings. For example, slots 1
		// to 42 and 2 to 7 give {"1":"42","2":"7"}, and an empty table gives {}. Pair order
		// follows Hashtable enumeration order.
		foreach (object slot in cards.Keys)
		{
			string card = string.Empty + cards[slot];
			cardArray = cardArray + "\"" + slot + "\":\"" + card + "\"";
			i++;
			// Because i counts pairs already written, a comma is added after every pair except the
			// last: with 2 cards, i becomes 1 and a comma is written, then i becomes 2 and none
			// is.
			if (i < cards.Count)
			{
				cardArray += ",";
			}
		}
		cardArray += "}";
		args.Add("deck_id", deckID);
		args.Add("units", cardArray);
		// The bool is sent as 1 or 0 rather than true or false.
		args.Add("activeYN", makeActive ? 1 : 0);
		WWW www = _server.CallAPI("setDeckUnits", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		APIResponse response = new APIResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends only the deck id. The reply is wrapped without dispatch, and callback must be
	/// non-null.
	/// </summary>
	public IEnumerator SetActiveDeck(int deckID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("deck_id", deckID);
		WWW www = _server.CallAPI("setActiveDeck", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		APIResponse response = new APIResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Like the other wrappers that return callAPI, the argument table is built now, at call time,
	/// while the request waits until the coroutine runs; values read later will not change it.
	/// </summary>
	public IEnumerator StartMission(int missionID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("mission_id", missionID);
		return callAPI("startMission", args, callback);
	}

	public IEnumerator startCampaign(int campaign_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("campaign_id", campaign_id);
		return callAPI("startCampaign", args, callback);
	}

	public IEnumerator scanRivals(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("scanTargets", args, callback);
	}

	public IEnumerator GetHuntingRivals(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("getHuntingTargets", args, callback);
	}

	public IEnumerator StartHunting(string targetID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", targetID);
		return callAPI("startHuntingBattle", args, callback);
	}

	public IEnumerator StartRaidBattle(string raidID, string raidBattleID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("raid_id", raidID);
		args.Add("raid_battle_id", raidBattleID);
		return callAPI("fightRaidBattle", args, callback);
	}

	public IEnumerator GetBattleReports(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("getBattleReports", args, callback);
	}

	public IEnumerator StartRevenge(string targetID, string timestamp, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", targetID);
		args.Add("timestamp", timestamp);
		return callAPI("startRevengeBattle", args, callback);
	}

	/// <summary>
	/// battleID is a long while hostID and cardUID are ints; skipAnimations is sent as 1 or 0.
	/// </summary>
	public IEnumerator PlayCard(int hostID, long battleID, int cardUID, bool skipAnimations, int fieldOrder, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		args.Add("card_uid", cardUID);
		args.Add("skip", skipAnimations ? 1 : 0);
		args.Add("field_order", fieldOrder);
		return callAPI("playCard", args, callback);
	}

	public IEnumerator GetBattleResults(int hostID, long battleID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		return callAPI("getBattleResults", args, callback);
	}

	public IEnumerator ForfeitBattle(int hostID, long battleID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		return callAPI("forfeitBattle", args, callback);
	}

	/// <summary>
	/// Joins the component ids into a JSON array string, for example [3, 5, 9] becomes "[3,5,9]"
	/// and an empty list becomes "[]".
	/// </summary>
	public IEnumerator startFusion(int fusion_id, List<int> components, APICallback callback)
	{
		string items = "[";
		// The counter starts at 1 so that it equals the position of the current item: the comma is
		// written only while that position is below Count, which leaves none after the last item.
		int i = 1;
		foreach (int item in components)
		{
			items += string.Empty + item;
			if (i < components.Count)
			{
				items += ",";
			}
			i++;
		}
		items += "]";
		Hashtable args = new Hashtable();
		args.Add("fusion_id", fusion_id);
		args.Add("components", items);
		return callAPI("startFusion", args, callback);
	}

	public IEnumerator getUnitInfo(int unit_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("unit_id", unit_id);
		return callAPI("getUnitInfo", args, callback);
	}

	public IEnumerator getItemInfo(int item_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("item_id", item_id);
		return callAPI("getItemFusionInfo", args, callback);
	}

	public IEnumerator UpgradeCard(int unit_index, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("unit_index", unit_index);
		return callAPI("upgradeUnit", args, callback);
	}

	public IEnumerator SalvageCard(int unit_index, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("unit_index", unit_index);
		return callAPI("salvageUnit", args, callback);
	}

	/// <summary>
	/// The client's expected cost and its cost type are sent together with the item id.
	/// </summary>
	public IEnumerator BuyStoreItem(int itemID, int expectedCost, int expectedCostType, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("item_id", itemID);
		args.Add("expected_cost", expectedCost);
		args.Add("cost_type", expectedCostType);
		return callAPI("buyStoreItem", args, callback);
	}

	public IEnumerator CompleteStoreItem(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("completeStoreItem", args, callback);
	}

	public IEnumerator GetStoreData(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("getStoreData", args, callback);
	}

	public IEnumerator updateForge(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("completeStoreItem", args, callback);
	}

	public IEnumerator rushForging(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("rushFusion", args, callback);
	}

	public IEnumerator rushUpgrading(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("rushUnitUpgrade", args, callback);
	}

	public IEnumerator rushRepairs(int deck_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("deck_id", deck_id);
		return callAPI("rushRepairs", args, callback);
	}

	public IEnumerator rushStamina(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("rechargeStamina", args, callback);
	}

	public IEnumerator buyCoins(int amount, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("amount", amount);
		return callAPI("buyCoins", args, callback);
	}

	public IEnumerator startUpgrade(int upgrade_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("upgrade_id", upgrade_id);
		return callAPI("buildBaseUpgrade", args, callback);
	}

	public IEnumerator rushUpgrade(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("rushUpgrade", args, callback);
	}

	public IEnumerator collectMoney(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("collectMoney", args, callback);
	}

	/// <summary>
	/// receiptData must contain at least one comma: the text before the first comma is sent as
	/// receipt_data and the text after it, up to any second comma, as id_list. Without a comma,
	/// indexing [1] throws before any request is made.
	/// </summary>
	public IEnumerator VerifyPurchaseKong(string platform, string receiptData, string authToken, CallbackVerifyPurchase callback)
	{
		string[] recieptSplit = receiptData.Split(',');
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", recieptSplit[0]);
		args.Add("id_list", recieptSplit[1]);
		args.Add("kong_auth_token", authToken);
		Debug.Log("verify purchase.... " + receiptData);
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("verify purchase responded with: " + www.text);
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends the receipt unchanged; the reply is parsed into VerifyPurchaseResponse without
	/// dispatch, and callback must be non-null.
	/// </summary>
	public IEnumerator VerifyPurchase(string platform, string receiptData, CallbackVerifyPurchase callback)
	{
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", receiptData);
		Debug.Log("verify purchase.... " + receiptData);
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("verify purchase responded with: " + www.text);
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Same as the two-argument overload, with a signature field added; this overload does not log
	/// the receipt before sending.
	/// </summary>
	public IEnumerator VerifyPurchase(string platform, string receiptData, string signature, CallbackVerifyPurchase callback)
	{
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", receiptData);
		args.Add("signature", signature);
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("verify purchase responded with: " + www.text);
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends only the platform name and parses the reply into GetPurchaseIdentifiersResponse.
	/// callback must be non-null.
	/// </summary>
	public IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers callback)
	{
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		WWW www = _server.CallAPI("getPurchaseIdentifiers", args, true);
		yield return www;
		if (!IsResponseValid(www))
		{
			yield break;
		}
		Debug.Log("get purchase identifiers responded with: " + www.text);
		GetPurchaseIdentifiersResponse response = new GetPurchaseIdentifiersResponse(new JSONObject(www.text));
		callback(response);
	}

	public IEnumerator equipItem(int unit_index, int equipment_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("unit_index", unit_index);
		args.Add("equipment_id", equipment_id);
		return callAPI("equipUnit", args, callback);
	}

	public IEnumerator unequipItem(int unit_index, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("unit_index", unit_index);
		return callAPI("unequipUnit", args, callback);
	}

	public IEnumerator joinFaction(int faction_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("faction_id", faction_id);
		return callAPI("joinFaction", args, callback);
	}

	public IEnumerator leaveFaction(APICallback callback)
	{
		Hashtable args = new Hashtable();
		return callAPI("leaveFaction", args, callback);
	}

	public IEnumerator createGuild(string name, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("faction_name", name);
		return callAPI("createFaction", args, callback);
	}

	/// <summary>
	/// These guild and chat calls go through SendAPI, with no callback unless one is taken. They do
	/// not use callAPI, so no reply is logged or dispatched here.
	/// </summary>
	public IEnumerator leaveGuild()
	{
		Hashtable args = new Hashtable();
		return _server.SendAPI("leaveFaction", args, true, null);
	}

	public IEnumerator updateGuild()
	{
		Hashtable args = new Hashtable();
		return _server.SendAPI("updateFaction", args, true, null);
	}

	public IEnumerator setGuildMessage(string message)
	{
		Hashtable args = new Hashtable();
		args.Add("text", message);
		return _server.SendAPI("setFactionMessage", args, true, null);
	}

	public IEnumerator setGuildSettings(int recruitmentStatus, int minRating)
	{
		Hashtable args = new Hashtable();
		args.Add("recruitment_status", recruitmentStatus);
		args.Add("min_rating", minRating);
		return _server.SendAPI("setFactionSettings", args, true, null);
	}

	/// <summary>
	/// Unlike the guild calls around it, this one goes through callAPI, so its reply is logged and
	/// dispatched to AbstractManagers.
	/// </summary>
	public IEnumerator getGuildMemberDeck(string member_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", member_id);
		return callAPI("getGuildMemberDeck", args, callback);
	}

	/// <summary>
	/// The callback is passed to SendAPI rather than handled here, so any logging or dispatch of
	/// the reply is up to SendAPI.
	/// </summary>
	public IEnumerator kickGuildMember(string member_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", member_id);
		return _server.SendAPI("kickFactionMember", args, true, callback);
	}

	public IEnumerator promoteGuildMember(string member_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", member_id);
		return _server.SendAPI("assignFactionLeader", args, true, callback);
	}

	/// <summary>
	/// Uses the same endpoint as loadRecruits, but adds a name argument that loadRecruits leaves
	/// out.
	/// </summary>
	public IEnumerator findRecruits(string name)
	{
		Hashtable args = new Hashtable();
		args.Add("name", name);
		return _server.SendAPI("getUsersLFG", args, true, null);
	}

	public IEnumerator loadTopGuilds()
	{
		Hashtable args = new Hashtable();
		return _server.SendAPI("getTopFactions", args, true, null);
	}

	public IEnumerator loadRecruitingGuilds()
	{
		Hashtable args = new Hashtable();
		return _server.SendAPI("getRecruitingFactions", args, true, null);
	}

	public IEnumerator loadRecruits()
	{
		Hashtable args = new Hashtable();
		return _server.SendAPI("getUsersLFG", args, true, null);
	}

	public IEnumerator invitePlayer(string user_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("target_user_id", user_id);
		return _server.SendAPI("sendFactionInvite", args, true, callback);
	}

	public IEnumerator joinGuild(string guildID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("faction_id", guildID);
		return _server.SendAPI("joinFaction", args, true, callback);
	}

	public IEnumerator acceptGuildInvite(string guildID, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("faction_id", guildID);
		return _server.SendAPI("acceptFactionInvite", args, true, callback);
	}

	/// <summary>
	/// timeIndex is sent as its decimal string, for example 1234 becomes "1234".
	/// </summary>
	public IEnumerator getChatMessages(string room, long timeIndex)
	{
		Hashtable args = new Hashtable();
		args.Add("chat_room", room);
		args.Add("chat_password", string.Empty);
		args.Add("last_chat_id", string.Empty + timeIndex);
		return _server.SendAPI("getChat", args, true, null);
	}

	/// <summary>
	/// Sends the message text together with the same room and last-chat fields that getChatMessages
	/// uses.
	/// </summary>
	public IEnumerator sendChatMessage(string room, string message, long timeIndex)
	{
		Hashtable args = new Hashtable();
		args.Add("chat_room", room);
		args.Add("chat_password", string.Empty);
		args.Add("text", message);
		args.Add("last_chat_id", string.Empty + timeIndex);
		return _server.SendAPI("sendChat", args, true, null);
	}

	/// <summary>
	/// Goes through callAPI, so the reply is dispatched to AbstractManagers even when no callback
	/// is given.
	/// </summary>
	public IEnumerator completeAchievement(int achievement_id, APICallback callback)
	{
		Hashtable args = new Hashtable();
		args.Add("achievement_id", achievement_id);
		return callAPI("completeAchievement", args, callback);
	}
}
