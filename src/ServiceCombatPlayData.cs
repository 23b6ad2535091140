/*
 * One card played during a combat turn: the card's unique id, its slot on the field, and the
 * status entries the play produced, each parsed as ServiceCombatStatusData.
 */
using DorvaDex.Data;

using System.Collections.Generic;

public class ServiceCombatPlayData : ServiceData
{
	public ServiceCombatPlayData()
	{
	}

	public ServiceCombatPlayData(JSONObject json)
	{
		Map(json);
	}

	public int CardUID { get; set; }

	public int FieldOrder { get; set; }

    public List<ServiceCombatStatusData> Status { get; set; }

    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		CardUID = json.ToJSONInt("card_uid");
		FieldOrder = json.ToJSONInt("field_order", -1);
        Status = json.ToJSONList<ServiceCombatStatusData>("status");
    }
}
