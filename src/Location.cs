/*
 * Reads a location's id, name and map background from JSON, after the base class maps its own
 * fields.
 */
using DorvaDex.Data;

public class Location : ServiceData {

    public Location() {
	}

	public Location(JSONObject json)
	{
        Map(json);
	}

    public int ID { get; set; }
    public string MapBG { get; set; }
    public string Name { get; set; }

    public override void Map(JSONObject json) {
        base.Map(json);
        ID = JSONUtils.ToJSONInt(json, "id");
        Name = JSONUtils.ToJSONString(json, "name");
        MapBG = JSONUtils.ToJSONString(json, "map");
    }
}
