/*
 * An APIResponse for purchases, so all of its parsing and manager updates run, plus the player's
 * maximum energy and stamina read from the reply.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class BuyResponse : APIResponse
{
	public BuyResponse()
    {
		Cards = new List<ServiceCardData>();
	}
	
	public BuyResponse(JSONObject json)
        :base(json)
	{
		MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy");
		MaxStamina = JSONUtils.ToJSONInt(json, "max_stamina");
	}

    public int MaxEnergy { get; set; }
    public int MaxStamina { get; set; }

	public override string ToString()
    {
		return string.Format("[BuyResponse: UserData={0}, Cards={1}]", userData, Cards);
	}
}
