/*
 * Parses one combat turn into its phases: begin statuses, draws, plays, upkeep, actions, end
 * statuses, and the ids removed on each side. The turn number comes from the JSON key, and each
 * phase list is filled by the matching record type. The Has* properties let callers skip empty
 * phases. The equality members let ServiceCombatData compare turn lists by turn number and phase
 * sizes.
 */
using System;
using System.Collections.Generic;

using DorvaDex.Data;

using UnityEngine;

using Tyrant.Utils;

public class ServiceCombatTurnData : ServiceData
{
    /// <summary>
    /// Every list starts empty, so the Has* checks and the removal lists work on a turn built in
    /// code before any Map call.
    /// </summary>
    public ServiceCombatTurnData()
    {
        BeginData = new List<ServiceCombatStatusData>();
        Draws = new List<ServiceCombatDrawData>();
        Plays = new List<ServiceCombatPlayData>();
        Actions = new List<ServiceCombatActionData>();
        Upkeep = new List<ServiceCombatUpkeepData>();
        EndData = new List<ServiceCombatStatusData>();
        AttackRemovals = new List<int>();
        DefendRemovals = new List<int>();
    }

    public ServiceCombatTurnData(JSONObject json)
    {
        Map(json);
    }

    public int Turn { get; set; }

    public List<ServiceCombatStatusData> BeginData { get; set; }

    public List<ServiceCombatDrawData> Draws { get; set; }

    public List<ServiceCombatPlayData> Plays { get; set; }

    public List<ServiceCombatActionData> Actions { get; set; }

    public List<ServiceCombatUpkeepData> Upkeep { get; set; }

    public List<ServiceCombatStatusData> EndData { get; set; }

    public List<int> AttackRemovals { get; set; }

    public List<int> DefendRemovals { get; set; }

    public bool HasBeginData { get { return BeginData.Count > 0; } }

    public bool HasDraws { get { return Draws.Count > 0; } }

    public bool HasPlays { get { return Plays.Count > 0; } }

    public bool HasActions { get { return Actions.Count > 0; } }

    public bool HasUpkeep { get { return Upkeep.Count > 0; } }

    public bool HasEndData { get { return EndData.Count > 0; } }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // As with card map entries, the turn number is the key this turn sits under in the
        // parent's turn object, so that key must be an integer string.
        Turn = json.Key.ToInt();
        BeginData = json.ToJSONList<ServiceCombatStatusData>("begin");
        Draws = json.ToJSONList<ServiceCombatDrawData>("draws");
        Plays = json.ToJSONList<ServiceCombatPlayData>("plays");
        Upkeep = json.ToJSONList<ServiceCombatUpkeepData>("upkeep");
        Actions = json.ToJSONList<ServiceCombatActionData>("actions");
        EndData = json.ToJSONList<ServiceCombatStatusData>("end");

        // Removal ids are read only when a removal block exists: attack_kill feeds AttackRemovals
        // and defend_kill feeds DefendRemovals, both as integer lists. Without the block, both
        // lists keep their previous values.
        if (json.HasField("removal"))
        {
            AttackRemovals = json.GetField("removal").ToJSONIntList("attack_kill");
            DefendRemovals = json.GetField("removal").ToJSONIntList("defend_kill");
        }
    }

    public override string ToString()
    {
        return string.Format(
            "[ServiceCombatTurnData: Turn={0}, BeginData={1}, Draws={2}, Plays={3}, Actions={4}, Upkeep={5}, EndData={6}, AttackRemovals={7}, DefendRemovals={8}]",
            Turn, BeginData, Draws, Plays, Actions, Upkeep, EndData, AttackRemovals, DefendRemovals);
    }

    #region equality operators
    /// <summary>
    /// Turns count as equal on turn number and the size of each section; the content of entries and
    /// removals is not compared. No turn equals null.
    /// </summary>
    public bool Equals(ServiceCombatTurnData other)
    {
        return (object)other != null && this.Turn == other.Turn && this.BeginData.Count == other.BeginData.Count && this.Draws.Count == other.Draws.Count && this.Plays.Count == other.Plays.Count && this.Upkeep.Count == other.Upkeep.Count && this.Actions.Count == other.Actions.Count && this.EndData.Count == other.EndData.Count;
    }

    /// <summary>
    /// Two nulls are equal; otherwise the operator calls Equals on a.
    /// </summary>
    public static bool operator ==(ServiceCombatTurnData a, ServiceCombatTurnData b)
    {
        return (object)a == null ? (object)b == null : a.Equals(b);
    }

    /// <summary>
    /// Defined through ==, so both operators always agree, including for null operands.
    /// </summary>
    public static bool operator !=(ServiceCombatTurnData a, ServiceCombatTurnData b)
    {
        return !(a == b);
    }

    #endregion
}
