/*
 * Holds a player's progress on one mission. The mission id comes from the key under which this
 * entry sits in its parent object, not from a field inside it.
 */
using DorvaDex.Data;
using Tyrant.Utils;

public class ServiceMissionCompletionData : ServiceData
{
	public ServiceMissionCompletionData() {}
	
	public ServiceMissionCompletionData(JSONObject json)
	{
		Map(json);
	}
	
	public int 	MissionID 	{ get; set; }
	
	public int	Completions { get; set; }
	
	public int 	Level 		{ get; set; }
	
	public bool IsCompleted	{ get { return Completions > 0; } }
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		// Takes the id from the JSON entry's own key, so it depends on being mapped as a keyed
		// child.
		MissionID = json.Key.ToInt();
		
		Completions = json.ToJSONInt("number", 0);
		
		// Level is read from the "complete" key, and the completion count from "number".
		Level = json.ToJSONInt("complete", 0);
	}
	
	public override string ToString ()
	{
		return string.Format ("[ServiceMissionCompletionData: MissionID={0}, Completions={1}, Level={2}]", MissionID, Completions, Level);
	}

}
