/*
 * Describes a unit set and the rarity range drawn from it. It is built from the nested "unit"
 * object of a store item.
 */
using DorvaDex.Data;


public class ServiceUnitSetDescription : ServiceData
{
	public ServiceUnitSetDescription() {}
	
	public ServiceUnitSetDescription(JSONObject json)
	{
		Map(json);
	}
	
	public int Set					{ get; set; }
	public int MinRarity			{ get; set; }
	public int MaxRarity			{ get; set; }
	
    public override void Map(JSONObject json)
    {
		base.Map(json);
        
		Set       = json.ToJSONInt("set", 0);
        // Both rarity bounds default to 1 when missing, while Set defaults to 0.
        MinRarity = json.ToJSONInt("min_rarity", 1);
        MaxRarity = json.ToJSONInt("max_rarity", 1);
    }
}
