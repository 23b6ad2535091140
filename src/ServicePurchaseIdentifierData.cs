/*
 * Describes one purchasable product offer. It maps the product identifier, the war bond amount
 * from "wbs", display icons, a discount label, an end time, a hidden flag and a display price.
 */
using DorvaDex.Data;



public class ServicePurchaseIdentifierData : ServiceData
{
    public ServicePurchaseIdentifierData() { }
    
    public ServicePurchaseIdentifierData(JSONObject json)
    {
        Map(json);
    }

    public string       Identifier      { get; set; }
    
    public int          Warbonds        { get; set; }

    public string		Icon			{ get; set; }

    public string		Discount		{ get; set; }
	
	public int			Hidden			{ get; set; }

    public string       SpecialIcon     { get; set; }

    public long         EndTime         { get; set; }

    public int          DisplayPrice    { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        Identifier  = json.ToJSONString("product_id", string.Empty);
        
        Warbonds    = json.ToJSONInt("wbs", 0);

        Icon = json.ToJSONString("icon", string.Empty);

        // A discount of "0" becomes an empty string, so callers need only test for empty to know
        // there is no discount.
        Discount = json.ToJSONString("discount", string.Empty);
        
        if (Discount == "0")
        {
            Discount = string.Empty;
        }

        // Read as a long, with 0 when "end_time" is missing.
        EndTime = json.ToJSONLong("end_time",0);
       
		SpecialIcon = json.ToJSONString("special", string.Empty);
		
        // Same rule as Discount: "0" means no special icon.
        if (SpecialIcon == "0")
        {
            SpecialIcon = string.Empty;
        }
		
		Hidden = json.ToJSONInt("hidden", 0);
		
		DisplayPrice = json.ToJSONInt("display_price", 0);
    }
}
