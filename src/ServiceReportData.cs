/*
 * Builds a battle report entry. Most details live in a JSON string stored in the "data" field,
 * which is parsed as a second JSONObject. "got_revenge" and "time" are read from the outer record.
 */
using DorvaDex.Data;



public class ServiceReportData : ServiceData
{
	/// <summary>
	/// This is the only constructor, so every instance is mapped at creation.
	/// </summary>
	public ServiceReportData(JSONObject json)
	{
		Map(json);
	}

	public string		 user_id																									{ get; private set; }
	
	public string		 name																										{ get; private set; }
	
	public string		 time																										{ get; private set; }
	
	public int			 commander																									{ get; private set; }

	public int			 rating																										{ get; private set; }
	public int			 gold																										{ get; private set; } 
	public int			 sp																											{ get; private set; }
	
	public int			 item																										{ get; private set; }
	
	public bool			 victory																									{ get; private set; }
	
	public bool			 revenge																									{ get; private set; }
	
	public override void Map (DorvaDex.Data.JSONObject json)
	{
		base.Map (json);

		// "data" holds JSON text, not a nested object, so it is parsed here. An absent field
		// yields an empty string.
		JSONObject data = new JSONObject(json.ToJSONString("data", string.Empty));
		
		user_id	= data.ToJSONString("enemy_id", "0");
		
		// Missing enemy fields fall back to "0" for the id and "Player X" for the name, and a
		// missing victory flag counts as a win.
		name	= data.ToJSONString("enemy_name", "Player X");
		
		commander = data.ToJSONInt("commander", 0);
		
		victory = data.ToJSONBool("victory", true);
		
		// Without "rewards", rating, sp, gold and item all stay 0.
		if(data.HasField("rewards"))
		{
			JSONObject rewards = data.GetField("rewards");
			
			rating 		= rewards.ToJSONInt("rating_change", 0);
			sp 			= rewards.ToJSONInt("sp", 0);
			gold		= rewards.ToJSONInt("gold", 0);
			
			// The reward item id is the key of the first entry in "item"; only one item is kept, and
			// none when the rewards have no "item".
			if(rewards.HasField("item") && rewards.GetField("item").list.Count > 0)
			{
				item		= System.Convert.ToInt32(rewards.GetField("item")[0].Key);
			}
		}
		
		// True only when "got_revenge" is 0 or missing. Any non-zero value gives false.
		revenge = json.ToJSONInt("got_revenge", 0) == 0;
		
		time = json.ToJSONString("time", "0");
	}
};
