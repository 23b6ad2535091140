
/*
 * Parses a player deck: its id and name, repair window, power level, damage and repair stats, and
 * optionally its units as card records.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class ServiceDeckData : ServiceData
{
    public ServiceDeckData()
    {
    }

    public ServiceDeckData(JSONObject json)
    {
        Map(json);
    }

    public int DeckID { get; set; }
    public string Name { get; set; }
    public long RepairStartTime { get; set; }
    public long RepairEndTime { get; set; }
    public float PowerLevel { get; set; }

    public int SquadDamage { get; set; }
    public int MaxDamage { get; set; }
    public int RepairSpeed { get; set; }
    public int RetreatDamage { get; set; }

    public List<ServiceCardData> cards { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        DeckID = json.ToJSONInt("deck_id");
        Name = json.ToJSONString("name");
        RepairStartTime = json.ToJSONLong("repair_start_time");
        RepairEndTime = json.ToJSONLong("repair_end_time");

        // Power level arrives as a string and is parsed with the invariant culture, so "1.5" reads
        // as 1.5 even on devices whose locale uses a decimal comma. "1" is passed as the string
        // fallback, and a non-numeric value makes Single.Parse throw.
        PowerLevel = Single.Parse(json.ToJSONString("power_level", "1"), CultureInfo.InvariantCulture);

        SquadDamage = json.ToJSONInt("squad_damage");
        MaxDamage = json.ToJSONInt("max_damage");
        RepairSpeed = json.ToJSONInt("repair_speed");
        RetreatDamage = json.ToJSONInt("retreat_damage");
    
        // Units are replaced only when present, so a deck without them keeps its earlier cards,
        // which are null on a new object.
        if (json.HasField("units"))
        {
            this.cards = json.ToJSONList<ServiceCardData>("units");
        }


        if (Managers.ScreenMgr.CurrentScreen != TScreen.Combat)
        {
        }
    }

    public override string ToString()
    {
        return string.Format("[ServiceDeckData: DeckID={0}, Name={1}, RepairTime={2}]",
            DeckID, Name, RepairEndTime);
    }
}
