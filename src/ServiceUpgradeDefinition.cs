/*
 * Turns JSON data into an upgrade definition and the list of per-level rows it owns. Each JSON
 * constructor hands its object to Map, which first runs the base mapping and then reads each field
 * with a fallback value. The upgrade's Map builds its Levels list from the "stats" array.
 * getMaxLevel and getLevel then search that list by each row's Level number, so they only give
 * useful results after a Map that found "stats".
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceUpgradeDefinition: ServiceData
{

	public ServiceUpgradeDefinition()
	{

	}

	public ServiceUpgradeDefinition( JSONObject json)
	{
		Map(json);

	}

	public int 	UpgradeID {get;set;}
	public int Category {get;set;}
	public string 	Name {get;set;}
	public string 	Desc {get;set;}
	public string 	Image {get;set;}
	public int EquipmentID {get;set;}
	public int Order {get;set;}
	public string 	Skill {get;set;}
	public int Card {get;set;}
	/// <summary>
	/// Stays empty when the JSON has no "stats" field.
	/// </summary>
	protected List<ServiceUpgradeLevelDefinition> Levels {get; set;} = new List<ServiceUpgradeLevelDefinition>();
	public override void Map (JSONObject json)
	{
		base.Map (json);
		UpgradeID 		= json.ToJSONInt	("id"				,0);
		Category		= json.ToJSONInt	("type"				,0);
		Name			= json.ToJSONString	("name"				,"");
		Desc			= json.ToJSONString	("desc"				,"");		
		Image			= json.ToJSONString	("image"			,"");
		Order			= json.ToJSONInt	("order"			,0);
		Skill			= json.ToJSONString	("skill"			,"");
		EquipmentID		= json.ToJSONInt	("equipment_id"		,0);
		Card			= json.ToJSONInt	("card"				,0);
		// Levels is replaced only when "stats" exists, so a later Map without it keeps the list
		// from the earlier call.
		if (json.HasField("stats"))
			Levels 				= json.ToJSONList<ServiceUpgradeLevelDefinition>("stats");

	}

	public int getMaxLevel()
	{
		// Starting at 0 means an empty list, or rows whose Level is all 0 or below, yields 0; rows
		// with levels 1, 3, 2 yield 3 regardless of their order.
		int bestLevel = 0;
		foreach( ServiceUpgradeLevelDefinition level in Levels)
			if ( level.Level > bestLevel)
				bestLevel = level.Level;
		return bestLevel;
	}

	public ServiceUpgradeLevelDefinition getLevel( int level)
	{
		// A linear search that returns the first row with a matching Level, so with duplicate
		// levels the earlier row wins; it returns null when none matches, so callers must check.
		foreach( ServiceUpgradeLevelDefinition thisLevel in Levels)
			if ( thisLevel.Level == level)
				return thisLevel;
		return null;
	}
}

public class ServiceUpgradeLevelDefinition: ServiceData
{

	public ServiceUpgradeLevelDefinition()
	{

	}

	public ServiceUpgradeLevelDefinition(JSONObject json)
	{
		Map(json);

	}

	public int 	Level {get;set;}
	public int 	SoftCost {get;set;}
	public int 	BuildTime {get;set;}
	public int 	PlayerLevelReq {get;set;}
	public int 	RatingReq {get;set;}
	public int 	NumSquads {get;set;}
	public int 	NumStations {get;set;}
	public int 	NumRivals {get;set;}
	public int 	NumScans {get;set;}
	public int BankCap {get;set;}
	public int CreditCap {get;set;}
	public int 	MoneyPerHour {get;set;}
	public int 	MaxSquadDamage {get;set;}
	public int 	CommanderHealth {get;set;}
	public float 	RepairBoost {get;set;}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		Level 			= json.ToJSONInt	("level"			,0);
		SoftCost		= json.ToJSONInt	("sc_cost"			,0);
		BuildTime		= json.ToJSONInt	("time"				,0);
		PlayerLevelReq	= json.ToJSONInt	("player_level_req"	,0);
		RatingReq		= json.ToJSONInt	("rating_req"		,0);
		NumSquads		= json.ToJSONInt	("num_squads"		,0);
		NumStations		= json.ToJSONInt	("num_stations"		,0);
		NumRivals		= json.ToJSONInt	("num_rivals"		,0);
		NumScans		= json.ToJSONInt	("num_scans"		,0);
		BankCap         = json.ToJSONInt    ("bank_max"         ,0);
		// MaxSquadDamage takes its value from the "squad_health" key, and the income and cap below
		// come from "sc_per_hour" and "sc_max".
		MaxSquadDamage	= json.ToJSONInt	("squad_health"		,0);
		MoneyPerHour	= json.ToJSONInt	("sc_per_hour"		,0);
		CreditCap       = json.ToJSONInt	("sc_max"           ,0);
		CommanderHealth	= json.ToJSONInt	("commander_health"	,0);
		// Read as a string and parsed with the invariant culture, so a missing field gives 0;
		// float.Parse throws on text it cannot read.
		RepairBoost		= float.Parse(json.ToJSONString	("repair_boost"		,"0"), System.Globalization.CultureInfo.InvariantCulture);
	}

}
