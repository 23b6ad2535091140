/*
 * Turns JSON data into a player's profile, nested flag settings and running timers.
 * ServiceUserData.Map reads top-level fields, builds a fresh ServiceUserFlagData from the "flags"
 * object, reads limits from an optional "caps" object, and ends by reporting the trophy rating to
 * the tutorial manager. ServiceUserFlagData supplies audio and play settings, with music and sound
 * on by default. ServiceUserTaskData holds start and end times for forging and upgrades, plus bank
 * collection data. Each JSON constructor delegates to Map, so creating from JSON and remapping
 * later follow the same path.
 */
using System;
using DorvaDex.Data;

public class ServiceUserData: ServiceData
{

	public ServiceUserData()
	{
		// Flags is set before any mapping so it is never null, even when Map later returns early
		// on a null object.
		Flags = new ServiceUserFlagData();
	}

	public ServiceUserData(JSONObject json)
	{
		Flags = new ServiceUserFlagData();
		Map(json);
	}

	public string 	UserID {get;set;}
	public string 	Name {get;set;}
	public string	UserKey {get;set;}
	public DateTime InstallDate {get;set;}
	public int ActiveDeckID {get;set;}
	public int 	DefenseDeckID {get;set;}
	public int 	LocationID {get;set;}
	public int LastUpdateTime {get;set;}
	public int 	Tokens {get;set;}
	public int 	Money {get;set;}
	public int MaxMoney{ get; set;}
	public int TokensBought {get;set;}
	public int TokensSpent {get;set;}
	public int Energy {get;set;}
	public int EnergyRechargeTime {get;set;}
	public int MaxStamina {get;set;}
	public int Stamina {get;set;}
	public int StaminaRechargeTime {get;set;}
	public int LastStaminaTime {get;set;}
	public long ShieldEndTime {get;set;}
	public int SalvagePoints {get;set;}
	public int MaxSalvage {get;set;}
	public int MaxCards {get;set;}
	public int NameChanges {get;set;}
	public int Stars {get;set;}
	public int HuntingLevel {get;set;}
	public int TrophyRating {get;set;}
	public int ArenaRating {get;set;}
	public int ArenaWins {get;set;}
	public int ArenaLosses {get;set;}
	public int HuntingWins {get;set;}
	public int CommanderUnlockRarity {get;set;}
	public int PromotionPoints {get;set;}
	public int BaseXP{ get; set; }
	public int NextXP{ get; set; }
	public int XP{ get; set; }
	public int Level {get;set;}
	public int FactionID {get;set;}
	public int FactionPoints {get;set;}
	public string LevelName{get;set;}
	public bool HasKongCreds {get;set;}

	public ServiceUserFlagData Flags{get;set;}

	public override void Map (JSONObject json)
	{

		// A null object leaves every property at its current value, and no tutorial event is sent.
		if (json == null)
			return;
		base.Map (json);
		UserID 			= json.ToJSONString("user_id",				"");
		FactionID 		= json.ToJSONInt	("faction_id",			0);
		// The fallback name uses UserID, so UserID must be read first; with user_id "42" and no
		// name, Name becomes "Player42".
		Name 			= json.ToJSONString("name",					"Player" + UserID);
		// DateTime.Parse uses the current culture and throws on text it cannot read; the fallback
		// "00:00:00" parses as midnight of the current day.
		InstallDate		= DateTime.Parse(json.ToJSONString("install_date",	"00:00:00"));

		if (json.HasField("flags"))
			Flags				= new ServiceUserFlagData(json.GetField("flags"));
		else
			Flags				= new ServiceUserFlagData();

		LocationID 		= json.ToJSONInt	("location_id",			0);
		LastUpdateTime 	= json.ToJSONInt	("last_update_time",	0);
		Tokens			= json.ToJSONInt	("tokens",				0);
		Money			= json.ToJSONInt	("money",				0);
		MaxMoney		= json.ToJSONInt	("money_cap",			0);
		Energy 			= json.ToJSONInt	("energy",			0);
		Stamina			= json.ToJSONInt	("stamina",				0);
		MaxStamina		= json.ToJSONInt	("max_stamina",			0);
		// Unlike the zero defaults around them, the two recharge times fall back to 60 and 300
		// when their keys are missing.
		EnergyRechargeTime = json.ToJSONInt ("energy_recharge_time", 60);
		StaminaRechargeTime = json.ToJSONInt ("stamina_recharge_time", 300);
		LastStaminaTime = json.ToJSONInt ("last_stam_update_time", 0);
		SalvagePoints 	= json.ToJSONInt	("salvage",				0);
		ActiveDeckID 	= json.ToJSONInt	("active_deck",			0);
		NameChanges 	= json.ToJSONInt	("name_changes",		0);
		Stars 			= json.ToJSONInt	("stars",				0);
		HuntingLevel 	= json.ToJSONInt	("hunting_level",		0);
		TrophyRating 	= json.ToJSONInt	("hunting_elo",			0);
		ArenaRating 	= json.ToJSONInt	("arena_rating",		0);
		ArenaWins 		= json.ToJSONInt	("arena_wins",			0);
		ArenaLosses 	= json.ToJSONInt	("arena_losses",		0);
		TokensBought	= json.ToJSONInt	("tokens_bought",		0);
		TokensSpent		= json.ToJSONInt	("tokens_spent",		0);
		ShieldEndTime 	= json.ToJSONInt	("hunting_protection",	0);
		HuntingWins 	= json.ToJSONInt	("hunting_wins",		0);
		CommanderUnlockRarity 	= json.ToJSONInt ("commander_unlock_rarity",	0);
		PromotionPoints 		= json.ToJSONInt ("promotion_points",	0);
		BaseXP			= json.ToJSONInt	("base_xp",				0);
		NextXP			= json.ToJSONInt	("next_xp",				0);
		XP				= json.ToJSONInt	("xp",					0);
		Level			= json.ToJSONInt	("level",				1);
		LevelName		= json.ToJSONString	("level_name",			"General");
		// Only a positive value counts as true; 0, a negative number or a missing key gives false.
		HasKongCreds	= json.ToJSONInt	("has_kong_id",			0) > 0;

		// Without "caps" the two limits keep whatever they held, which is 0 on a new object; the
		// fallbacks 150 and 50 only apply when "caps" exists but lacks a key.
		if (json.HasField("caps"))
		{
			JSONObject caps = json.GetField("caps");
			MaxSalvage 		= caps.ToJSONInt("max_salvage",			150);
			MaxCards 		= caps.ToJSONInt("max_cards",			50);
		}

		// Runs on every non-null Map and passes the rating as a string; for example, a hunting_elo
		// of 1200 is sent as "1200".
		Managers.Tutorial.SendEvent("battleRating",""+TrophyRating);
	}

}

public class ServiceUserFlagData: ServiceData
{
	/// <summary>
	/// Music and sound start on, while every other setting starts at 0 or false.
	/// </summary>
	public ServiceUserFlagData()
	{
		MusicOn				= true;
		SoundOn				= true;
	}

	public ServiceUserFlagData(JSONObject json)
	{
		Map(json);
	}

	public bool 		MusicOn {get;set;}
	public bool 		SoundOn {get;set;}
	public int 			Tutorial {get;set;}
	public bool 		AutoPilotOn {get;set;}
	public int 			Speed {get;set;}
	public bool         ShowFilters {get;set;}
	public bool         ShowMissions {get;set;}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		// Missing keys fall back to the same on state for music and sound that the parameterless
		// constructor sets.
		MusicOn					= json.ToJSONBool ("music",true);
		SoundOn					= json.ToJSONBool ("sound",true);
		Tutorial    			= json.ToJSONInt ("tutorial", 0);
		AutoPilotOn 			= json.ToJSONBool("autopilot", false);
		Speed					= json.ToJSONInt ("speed", 0);
	}
}

public class ServiceUserTaskData: ServiceData
{

	public int  ForgeItem;
	public long  ForgeEndTime;
	public long  ForgeStartTime;
	public int BaseUpgradeIndex;
	public long  BaseUpgradeEndTime;
	public long  BaseUpgradeStartTime;
	public int UnitUpgradeIndex;
	public long  UnitUpgradeEndTime;
	public long  UnitUpgradeStartTime;
	public int UnitUpgradeEquipment;
	public long LastCollectTime;
	public int BankAmount;

	public ServiceUserTaskData()
	{
	}

	public ServiceUserTaskData(JSONObject json)
	{
		Map(json);
	}
	
	public override void Map (JSONObject json)
	{
		// A null object leaves every field at its current value.
		if (json == null)
			return;
		ForgeItem			= json.ToJSONInt	("forging_item_id"		, 0);
		ForgeEndTime		= json.ToJSONLong	("forging_end_time"		, 0);
		ForgeStartTime		= json.ToJSONLong	("forging_start_time"		, 0);
		BaseUpgradeIndex	= json.ToJSONInt	("upgrading_id"			, 0);
		BaseUpgradeEndTime	= json.ToJSONLong	("upgrade_end_time"		, 0);
		BaseUpgradeStartTime= json.ToJSONLong	("upgrade_start_time"		, 0);
		UnitUpgradeIndex	= json.ToJSONInt	("unit_upgrade_index"	, 0);
		UnitUpgradeStartTime	= json.ToJSONLong	("unit_upgrade_start_time"		, 0);
		UnitUpgradeEndTime	= json.ToJSONLong	("unit_upgrade_end_time", 0);
		UnitUpgradeEquipment	= json.ToJSONInt("unit_upgrade_equipment_id", 0);
		LastCollectTime		= json.ToJSONLong	("money_collect_time"		, 0);
		BankAmount			= json.ToJSONInt	("money_amount"		, 0);
	}
}
