/*
 * Holds one gacha unit entry (unit ID, max, num, label type); the JSON constructor hands its
 * object to the inherited Map.
 */
using DorvaDex.Data;

public class GachaUnit : ServiceData
{
    public GachaUnit()
    {

    }

    public GachaUnit(JSONObject json)
    {
        Map(json);
    }

    public int unitID { get; set; }

    public int max { get; set; }

    public int num { get; set; }

    public int labelType { get; set; }
}
