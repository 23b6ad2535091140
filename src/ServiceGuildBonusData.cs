/*
 * Turns one guild bonus record from the server into a typed object and renders it as a title line
 * and a member-count line for display. Map reads the fixed fields every time, but each of the
 * three bonus amounts is set only when its key is in the payload, so an absent key leaves that
 * amount null. Title then shows the first amount that is not null, checked in a fixed order.
 */
using System.Globalization;
using DorvaDex.Data;

public class ServiceGuildBonusData : ServiceData
{
    public int level { get; private set; }
    public int numActiveMembers { get; private set; }
    public bool isActive { get; private set; }

    /// <summary>
    /// Nullable so that "not sent" stays distinct from zero; Map assigns each of these three only
    /// when its key exists.
    /// </summary>
    public int? commanderHealth { get; private set; }
    public float? goldBonus { get; private set; }
    public float? upgradeTime { get; private set; }

    /// <summary>
    /// Checks commander health, then gold bonus, then upgrade time, and only the first non-null one
    /// is shown. Fractions become whole percents by truncation: a goldBonus of 0.15 gives "Credits
    /// from battles +15%".
    /// </summary>
    public string Title
    {
        get
        {
            if (commanderHealth != null)
            {
                return "Command Pod Health +" + commanderHealth.ToString();
            }

            if (goldBonus != null)
            {
                return "Credits from battles +" + (int)((float)goldBonus * 100f) + "%";
            }

            if (upgradeTime != null)
            {
                return "Upgrade Times -" + (int)((float)upgradeTime * 100f) + "%";
            }

            return "Unknown Bonus";
        }
    }

    /// <summary>
    /// A numActiveMembers of 10 renders as "Active Members: 10+".
    /// </summary>
    public string Value
    {
        get { return "Active Members: " + numActiveMembers + "+"; }
    }


    public override void Map(JSONObject data)
    {
        base.Map(data);
        level = data.ToJSONInt("level", 0);
        numActiveMembers = data.ToJSONInt("active_members", 0);
        isActive = data.ToJSONBool("active", false);

        if (data.HasField("commander_health"))
        {
            commanderHealth = data.ToJSONInt("commander_health", 0);
        }

        if (data.HasField("gold_bonus"))
        {
            // The server writes "0.15" with a dot, whatever the device's culture.
            goldBonus = float.Parse(data.ToJSONString("gold_bonus", "0"), CultureInfo.InvariantCulture);
        }

        if (data.HasField("upgrade_time"))
        {
            upgradeTime = float.Parse(data.ToJSONString("upgrade_time", "0"), CultureInfo.InvariantCulture);
        }
    }
};
