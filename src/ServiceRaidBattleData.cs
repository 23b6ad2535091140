/*
 * Holds the static description of one raid battle, read from "id", "region_id", "name", "desc",
 * "map" and "map_bundle".
 */
using DorvaDex.Data;



public class ServiceRaidBattleData : ServiceData
{
	public ServiceRaidBattleData() {}
	
	public ServiceRaidBattleData(JSONObject json)
	{
		Map(json);
	}
	
	public int BattleID 		 { get; set; }
	public int RegionID 		 { get; set; }
	public string Name 			 { get; set; }
	public string Description 	 { get; set; }
	public string MapName 		 { get; set; }
	public int MapBundleID	 	 { get; set; }
	
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		BattleID = json.ToJSONInt("id", 0);
		
		RegionID = json.ToJSONInt("region_id", 0);
		
		// The three text fields default to the string "0" rather than an empty string when
		// missing.
		Name = json.ToJSONString("name", "0");
		
		Description = json.ToJSONString("desc", "0");
		
		MapName = json.ToJSONString("map", "0");
		
		MapBundleID = json.ToJSONInt("map_bundle", 0);
	}
};
