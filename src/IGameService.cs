/*
 * Declares the callback types and the contract for the game server's calls. Every call except
 * SetCredentials is a coroutine: it returns an IEnumerator that a caller must run, for example
 * with StartCoroutine. Any result comes through the callback passed in, not as a return value.
 * Most calls report a generic APIResponse to an APICallback, while init, user flag, account,
 * version, purchase verification and purchase identifier calls each have a typed response and
 * delegate of their own.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each delegate receives exactly one response object; APICallback takes the untyped APIResponse
/// that most members below share.
/// </summary>
public delegate void APICallback(APIResponse response);
public delegate void CallbackInitGame(InitResponse response);
public delegate void CallbackSetUserFlag(SetUserFlagResponse response);
public delegate void CallbackGetUserAccount(GetUserAccountResponse response);
public delegate void CallbackGetVersionNumber(GetVersionResponse response);
public delegate void CallbackVerifyPurchase(VerifyPurchaseResponse response);
public delegate void CallbackGetPurchaseIdentifiers(GetPurchaseIdentifiersResponse response);

/// <summary>
/// The game server's calls, as GameManager.Service; TyrantMobileService implements it.
/// </summary>
public interface IGameService
{
	/// <summary>
	/// The only member that is not a coroutine; every other member returns IEnumerator.
	/// </summary>
	void SetCredentials(string userID, string password);
	/// <summary>
	/// callback defaults to null, so a caller may make a named call and ignore its response; args
	/// is an untyped Hashtable, so the compiler checks neither its keys nor its value types.
	/// </summary>
	IEnumerator callAPI(string apiName, Hashtable args, APICallback callback = null);
	IEnumerator InitGame(CallbackInitGame callback);
	IEnumerator setDeviceToken(string deviceToken);
	/// <summary>
	/// Reuses CallbackInitGame, so it delivers the same InitResponse type as InitGame.
	/// </summary>
	IEnumerator UpdateGame(CallbackInitGame callback);
	IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag callback);
	IEnumerator GetUserAccount(CallbackGetUserAccount callback);
	IEnumerator GetVersionNumber(CallbackGetVersionNumber callback);
	IEnumerator GetUserData(APICallback callback);
	IEnumerator LogEvent(string eventName, string subcat, string item_id);
	/// <summary>
	/// Neither LogEvent overload takes a callback.
	/// </summary>
	IEnumerator LogEvent(string eventName, Hashtable args);
	IEnumerator SetDeckCards(int deckID, Hashtable cards, bool makeActive, APICallback callback);
	IEnumerator SetActiveDeck(int deckID, APICallback callback);
	IEnumerator StartMission(int missionID, APICallback callback);
	IEnumerator startCampaign(int campaign_id, APICallback callback);
	IEnumerator scanRivals(APICallback callback);
	IEnumerator GetHuntingRivals(APICallback callback);
	IEnumerator StartHunting(string targetID, APICallback callback);
	IEnumerator StartRaidBattle(string raidID, string raidBattleID, APICallback callback);
	IEnumerator GetBattleReports(APICallback callback);
	IEnumerator StartRevenge(string targetID, string timestamp, APICallback callback);
	/// <summary>
	/// A battle is named by the pair of an int hostID and a long battleID, the same pair
	/// GetBattleResults and ForfeitBattle take.
	/// </summary>
	IEnumerator PlayCard(int hostID, long battleID, int cardUID, bool skipAnimations, int fieldOrder, APICallback callback);
	IEnumerator GetBattleResults(int hostID, long battleID, APICallback callback);
	IEnumerator ForfeitBattle(int hostID, long battleID, APICallback callback);
	IEnumerator startFusion(int fusion_id, List<int> components, APICallback callback);
	IEnumerator getUnitInfo(int unit_id, APICallback callback);
	IEnumerator getItemInfo(int item_id, APICallback callback);
	IEnumerator UpgradeCard(int unit_index, APICallback callback);
	IEnumerator SalvageCard(int unit_index, APICallback callback);
	IEnumerator BuyStoreItem(int itemID, int expectedCost, int expectedCostType, APICallback callback);
	IEnumerator CompleteStoreItem(APICallback callback);
	IEnumerator GetStoreData(APICallback callback);
	IEnumerator updateForge(APICallback callback);
	IEnumerator rushForging(APICallback callback);
	IEnumerator rushUpgrading(APICallback callback);
	IEnumerator rushRepairs(int deck_id, APICallback callback);
	IEnumerator rushStamina(APICallback callback);
	IEnumerator buyCoins(int amount, APICallback callback);
	IEnumerator startUpgrade(int upgrade_id, APICallback callback);
	IEnumerator rushUpgrade(APICallback callback);
	IEnumerator collectMoney(APICallback callback);
	IEnumerator VerifyPurchaseKong(string platform, string receiptData, string authToken, CallbackVerifyPurchase callback);
	/// <summary>
	/// The two VerifyPurchase overloads differ only by the signature string, and the Kong form
	/// takes authToken instead; all three report through CallbackVerifyPurchase.
	/// </summary>
	IEnumerator VerifyPurchase(string platform, string receiptData, CallbackVerifyPurchase callback);
	IEnumerator VerifyPurchase(string platform, string receiptData, string signature, CallbackVerifyPurchase callback);
	IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers callback);
	IEnumerator equipItem(int unit_index, int equipment_id, APICallback callback);
	IEnumerator unequipItem(int unit_index, APICallback callback);
	IEnumerator joinFaction(int faction_id, APICallback callback);
	IEnumerator leaveFaction(APICallback callback);
	IEnumerator createGuild(string name, APICallback callback);
	/// <summary>
	/// leaveGuild, updateGuild, setGuildMessage, setGuildSettings, findRecruits, the load calls and
	/// the chat calls take no callback, so a caller gets no response from them directly.
	/// </summary>
	IEnumerator leaveGuild();
	IEnumerator updateGuild();
	IEnumerator setGuildMessage(string message);
	IEnumerator setGuildSettings(int recruitmentStatus, int minRating);
	IEnumerator getGuildMemberDeck(string member_id, APICallback callback);
	IEnumerator kickGuildMember(string member_id, APICallback callback);
	IEnumerator promoteGuildMember(string member_id, APICallback callback);
	IEnumerator findRecruits(string name);
	IEnumerator loadTopGuilds();
	IEnumerator loadRecruitingGuilds();
	IEnumerator loadRecruits();
	IEnumerator invitePlayer(string user_id, APICallback callback);
	IEnumerator joinGuild(string guildID, APICallback callback);
	IEnumerator acceptGuildInvite(string guildID, APICallback callback);
	IEnumerator getChatMessages(string room, long timeIndex);
	IEnumerator sendChatMessage(string room, string message, long timeIndex);
	IEnumerator completeAchievement(int achievement_id, APICallback callback);
}
