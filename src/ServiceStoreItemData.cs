/*
 * Describes one store item. It covers what it grants (a unit card and level, items, hard currency,
 * scrap), its two possible prices, display text and art, timing, and a factory level requirement.
 * Map may also build two child objects: a unit set description from the nested "units.unit"
 * object, and gacha data when the item type marks a gacha. Cost then reports whichever price
 * applies.
 */
using DorvaDex.Data;



public class ServiceStoreItemData : ServiceData
{
    public ServiceStoreItemData() { }
    
    public ServiceStoreItemData(JSONObject json)
    {
        Map(json);
    }
    
    public int                      ItemID                   { get; set; }
    
    public int                      ItemType                 { get; set; }
    
    public int                      UnitID                   { get; set; }
    public int                      UnitLevel                { get; set; }
    
    public int                      ItemBonus                { get; set; }
    public int                      HardCurrencyBonus        { get; set; }
    public int                      ScrapBonus               { get; set; }
    
    public int                      GoldCost                 { get; set; }
    public int                      WarBondCost              { get; set; }
    
    public string                   Name                     { get; set; }
    public string                   Desc                     { get; set; }
    public string                   Picture                  { get; set; }
    public string                   WebPicture               { get; set; }
    public string                   MeshName                 { get; set; }
    public string                   AnimPicture              { get; set; }
    
    /// <summary>
    /// Null unless the payload has "units"; it is a public field, not a property.
    /// </summary>
    public ServiceUnitSetDescription UnitSetDescription;
    
    public string                   Discount                   { get; set; }

    public string                   Bundle                 { get; set; }

    public long                     EndTime                    { get; set; }
    
    public int                      Duration                   { get; set; }
    
    /// <summary>
    /// Any positive war bond cost switches the item to war bonds.
    /// </summary>
    public bool                     UsesWarBonds             { get { return WarBondCost > 0; } }
    
    public int                      FactoryLevelReq          { get; set; }
	
	public ServiceGachaData			gachaData			{ get; set; }



    public override void Map(JSONObject json)
    {
        base.Map(json);

        ItemID									= json.ToJSONInt   ("id", 		0);
		
        ItemType								= json.ToJSONInt   ("item_type", 0);
        
        UnitID 									= json.ToJSONInt   ("card", 	0);
        // Defaults to level 1, not 0, when "card_level" is missing.
        UnitLevel 								= json.ToJSONInt   ("card_level", 	1);

        ItemBonus 								= json.ToJSONInt   ("item", 	0);
        HardCurrencyBonus 						= json.ToJSONInt   ("tokens", 	0);
        ScrapBonus 								= json.ToJSONInt   ("sp",	 	0);

        // The gold price comes from "sc_cost" and the war bond price from "hc_cost".
        GoldCost 								= json.ToJSONInt   ("sc_cost", 	0);
        WarBondCost             				= json.ToJSONInt   ("hc_cost",  0);
		
        // Read from the "time" key.
        Duration            					= json.ToJSONInt   	("time",  0);
		
		Name									= json.ToJSONString("name",			string.Empty);
		Desc									= json.ToJSONString("desc",			string.Empty);
		
		Picture									= json.ToJSONString("picture",		string.Empty);
		MeshName								= json.ToJSONString("model",		string.Empty);
		WebPicture								= json.ToJSONString("web_picture",	string.Empty);
		AnimPicture								= json.ToJSONString("anim_picture",	string.Empty);
        Discount                				= json.ToJSONString("discount",  	string.Empty);
        
        EndTime                 				= json.ToJSONLong("end_time",  0);
		
		FactoryLevelReq 						= json.ToJSONInt("factory_level_req",  0);
		
		// The set description is built from the "unit" object inside "units".
		if (json.HasField("units")) 
        {
            JSONObject unitsData                = json.GetField("units");
            UnitSetDescription                  = new ServiceUnitSetDescription(unitsData.GetField("unit"));
        }
		
		//Are we a gacha item?
		if(ItemType == (int)global::ItemType.Gacha)
		{
			// The "global::" prefix names the enum type, because the ItemType property on this
			// class hides that name. The whole item JSON goes to the gacha data.
			gachaData = new ServiceGachaData(json);
		}

        // Read from "google_bundle".
        Bundle = json.ToJSONString("google_bundle", string.Empty);
    }
    
    /// <summary>
    /// A WarBondCost of 50 with a GoldCost of 1000 gives 50. With a WarBondCost of 0 it gives 1000.
    /// </summary>
    public int Cost 
    { 
        get { return UsesWarBonds ? WarBondCost : GoldCost; } 
    }
}
