/*
 * Parses one equipment entry: identity and display data, ownership counts, research state and
 * prerequisites, stat bonuses and an optional skill.
 */
using DorvaDex.Data;

using Tyrant.Data;
using Tyrant.Utils;

using System.Collections.Generic;

using UnityEngine;

public class ServiceEquipmentData : ServiceData
{
    public ServiceEquipmentData()
    {
    }

    public ServiceEquipmentData(JSONObject json)
    {
        Map(json);
    }

    public int EquipmentID { get; set; }
    public int Rarity { get; set; }
    public int Type { get; set; }

    public string Name { get; set; }
    public string Image { get; set; }
    public int NumOwned { get; set; }
    public int NumAvailable { get; set; }

    public bool CanResearch { get; set; }
    public List<int> EquipmentReq { get; set; }

    public int AttackBonus { get; set; }
    public int DefenseBonus { get; set; }

    public CardSkill SkillBonus { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        EquipmentID = json.ToJSONInt("id");
        Rarity = json.ToJSONInt("rarity");
        Type = json.ToJSONInt("type");
        Name = json.ToJSONString("name");
        Image = json.ToJSONString("picture");
        NumOwned = json.ToJSONInt("num_owned");
        NumAvailable = json.ToJSONInt("num_available");

        // Any positive can_research value counts as true; 0 or a negative value is false.
        CanResearch = json.ToJSONInt("can_research") > 0;
        EquipmentReq = json.ToJSONIntList("equipment_req");

        AttackBonus = json.ToJSONInt("attack");
        // The defense bonus is stored under the health key in the JSON, not under a defense key.
        DefenseBonus = json.ToJSONInt("health");

        // The skill block is optional. When GetField returns null, SkillBonus stays unset, which
        // is null on a new object; otherwise a CardSkill is built from the block's x value and
        // string id.
        JSONObject skillJSON = json.GetField("skill");
        if (skillJSON != null)
        {
            SkillBonus = new CardSkill();
            SkillBonus.X = skillJSON.ToJSONInt("x");
            SkillBonus.SkillID = skillJSON.ToJSONString("id");
        }
    }
}
