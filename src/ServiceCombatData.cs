/*
 * Turns one battle record into typed fields: both sides' commanders and decks, enemy and mission
 * data, every turn, the card map, the outcome and any rewards. Map fills everything and hands
 * nested records to the card map, turn, reward and battle message types. The default constructor
 * only creates empty lists; the JSON constructor relies on Map for them. Equality compares
 * identity fields plus each turn through the turn type's overloaded == operator.
 */
using DorvaDex.Data;

using System.Collections.Generic;

using UnityEngine;

public class ServiceCombatData : ServiceData
{
    public ServiceCombatData()
    {
        Turns = new List<ServiceCombatTurnData>();
        AttackDeck = new List<ServiceCombatCardMapData>();
        DefendDeck = new List<ServiceCombatCardMapData>();
        CardMap = new List<ServiceCombatCardMapData>();
        Rewards = new List<ServiceRewardData>();
    }

    public ServiceCombatData(JSONObject json)
    {
        Map(json);
    }

    public long BattleID { get; set; }

    public int HostID { get; set; }

    public bool HostIsAttacker { get; set; }

    public int AttackCommanderID { get; set; }

    public List<ServiceCombatCardMapData> AttackDeck { get; set; }

    public int DefendCommanderID { get; set; }

    public List<ServiceCombatCardMapData> DefendDeck { get; set; }

    public int EnemySize { get; set; }

    public int EnemyID { get; set; }

    public string EnemyName { get; set; }

    public int EnemyMaxHealth { get; set; }

    public int PlayerMaxHealth { get; set; }

    public int MissionID { get; set; }

    public List<ServiceCombatTurnData> Turns { get; set; }

    public List<ServiceCombatCardMapData> CardMap { get; set; }

    public string EndTime { get; set; }

    public bool IsWinner { get; set; }

    public bool IsLoser { get; set; }

    public bool HasOutcome { get; set; }
    public bool HasRewards { get; set;  }
    public List<ServiceRewardData> Rewards { get; set; }

    public ServiceBattleMessage BattleMessage { get; private set; }

    public List<ServiceCardLevelUpData> CardLevelUpData
    {
        get;
        set;
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);
		Debug.LogWarning("parsing combat data: " + json.ToString());

        // Combat related data
        BattleID = json.ToJSONLong("battle_id");
        HostID = json.ToJSONInt("host_id");
        HostIsAttacker = json.ToJSONBool("host_is_attacker");
        AttackCommanderID = json.ToJSONInt("attack_commander");
        AttackDeck = json.ToJSONList<ServiceCombatCardMapData>("attack_deck");
		
			// An absent defend_deck yields an empty list, so the defending deck can be iterated
			// without a null check.
			if(json.HasField("defend_deck"))
				DefendDeck = json.ToJSONList<ServiceCombatCardMapData>("defend_deck");
			else
				DefendDeck = new List<ServiceCombatCardMapData>();
		
		
		// BattleMessage is only built when the field exists; on a freshly built object it
		// otherwise stays null.
		if(json.HasField("battle_message"))
			BattleMessage = new ServiceBattleMessage(json.GetField("battle_message"));
        DefendCommanderID = json.ToJSONInt("defend_commander");

        // Mission Data
        EnemySize = json.ToJSONInt("enemy_size");
        EnemyName = json.ToJSONString("enemy_name");
		EnemyID = json.ToJSONInt("enemy_id");
		PlayerMaxHealth = json.ToJSONInt("player_maxhealth");
		EnemyMaxHealth = json.ToJSONInt("enemy_maxhealth");
        MissionID = json.ToJSONInt("mission_id");

        // Turn data
        Turns = json.ToJSONList<ServiceCombatTurnData>("turn");

        // CardData
        CardMap = json.ToJSONList<ServiceCombatCardMapData>("card_map");
		
		// Outcome fields change only when winner is present, and IsLoser is then the negation of
		// IsWinner, so exactly one of them is true. On a new record without the field, all three
		// flags stay false.
		if(json.HasField("winner"))
		{
		    HasOutcome = true;
			IsWinner = json.ToJSONBool("winner");
			IsLoser = !IsWinner;
		}
		// HasRewards mirrors the field's presence, and an absent field still gives an empty
		// Rewards list.
		if(json.HasField("rewards"))
		{
		    HasRewards = true;
            Rewards = json.ToJSONList<ServiceRewardData>("rewards");
		}
		else
		{
		    HasRewards = false;
		    Rewards = new List<ServiceRewardData>();
		}
    }

    public bool InLiveBattle { get { return false; } }

    /// <summary>
    /// Only a mission id above zero counts; 0 or a negative value means no mission.
    /// </summary>
    public bool MissionExists { get { return MissionID > 0; } }

    public override string ToString()
    {
        return string.Format("[ServiceCombatData: BattleID={0}, HostID={1}, HostIsAttacker={2}, AttackCommanderID={3}, AttackDeck={4}, DefendCommanderID={5}, EnemySize={6}, MissionID={7}, Turns={8}, CardMap={9}, EndTime={10}, IsWinner={11}, IsLoser={12}, InLiveBattle={13}, MissionExists={14}]",
            BattleID, HostID, HostIsAttacker, AttackCommanderID, AttackDeck, DefendCommanderID, EnemySize, MissionID, Turns, CardMap, EndTime, IsWinner, IsLoser, InLiveBattle, MissionExists);
    }

    #region equality operators
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    /// <summary>
    /// Two records are equal when battle id, host id and outcome presence match and the turn lists
    /// have the same length, with each pair equal under the turn ==. That operator checks only turn
    /// number and phase sizes, so two snapshots of one three-turn battle whose actions differ still
    /// compare equal.
    /// </summary>
    public bool Equals(ServiceCombatData other)
    {
        if (other == null)
            return false;

        // Length is checked first so that indexing other.Turns never runs past its end.
        bool turnsEqual = this.Turns.Count == other.Turns.Count;
        int turn = 0;
        if (turnsEqual)
        {
            foreach (ServiceCombatTurnData item in Turns)
            {
                if (item != other.Turns[turn])
                {
                    turnsEqual = false;
                    break;
                }
                turnsEqual = true;
                turn++;
            }
        }
        return this.BattleID == other.BattleID && HostID == other.HostID && HasOutcome == other.HasOutcome && turnsEqual;
    }
    #endregion
}
