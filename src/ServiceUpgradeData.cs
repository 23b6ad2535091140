/*
 * Holds one upgrade record: its id, its level and the equipment it applies to. Each value is 0
 * when its key is missing.
 */
using DorvaDex.Data;


public class ServiceUpgradeData : ServiceData
{
	public ServiceUpgradeData() {}
	
	public ServiceUpgradeData(JSONObject json)
	{
		Map(json);
	}
	
	public int UpgradeID 					{ get; set; }
	public int Level			 			{ get; set; }
	public int EquipmentID				 	{ get; set; }
	
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		UpgradeID = json.ToJSONInt("upgrade_id", 0);
		Level = json.ToJSONInt("level", 0);
		EquipmentID = json.ToJSONInt("equipment_id", 0);
	}
};
