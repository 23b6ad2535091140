/*
 * Describes a raid: its id, name, region, required item, map mesh, the ids of its battle nodes,
 * and the links between them. Links use the nested BattleLink type, built through the generic list
 * helper. BattleNodes is never left null by Map.
 */
using DorvaDex.Data;
using System.Collections.Generic;



public class ServiceRaidData : ServiceData
{
	/// <summary>
	/// One link between raid nodes, with source, dest and effect values.
	/// </summary>
	public class BattleLink : ServiceData
	{
		public BattleLink() {}
		
		public BattleLink(JSONObject json)
		{
			Map(json);
		}
		
		public int source { get; set; }
		public int dest { get; set; }
		public int effect { get; set; }
		
		public override void Map(JSONObject json){}
	}
	
	public ServiceRaidData() {}
	
	public ServiceRaidData(JSONObject json)
	{
		Map(json);
	}
	
	public int RaidID 						{ get; set; }
	public string Name 						{ get; set; }
	public int MapRegion 					{ get; set; }
	public int ItemRequirement 				{ get; set; }
	public string MeshName 					{ get; set; }
	public List<int> BattleNodes			{ get; set; }
	public List<BattleLink> BattleLinks		{ get; set; }
	public bool IsHidden					{ get; set; }
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		JSONObject raidBattles = null;
		
		RaidID = json.ToJSONInt("id", 0);
		
		Name = json.ToJSONString("name", "0");
		
		MapRegion = json.ToJSONInt("region", 0);
		
		ItemRequirement = json.ToJSONInt("item_req", 0);
		
		MeshName = json.ToJSONString("map_mesh", "0");
		
		// The node ids sit inside the "raid_battle" object under "raid_battle_id". Without that
		// object the list is empty, not null.
		if(json.TryGetField("raid_battle", out raidBattles))
		{
			BattleNodes = raidBattles.ToJSONIntList("raid_battle_id");
		}
		else
		{
			BattleNodes = new List<int>();
		}
		
		BattleLinks = json.ToJSONList<BattleLink>("raid_links");
		
		// Any positive "hidden" value counts as hidden: 2 gives true, while 0, a negative value or
		// a missing key give false.
		IsHidden = json.ToJSONInt("hidden", 0) > 0;
	}
};
