/*
 * Holds one store banner promotion: pack and promo ids, name, picture, discount label and end
 * time. Each is 0 or an empty string when missing.
 */
using DorvaDex.Data;



public class ServiceStoreBannerData : ServiceData
{
    public ServiceStoreBannerData() { }
    
    
    public ServiceStoreBannerData(JSONObject json)
    {
        Map(json);
    }
    
    public int              PackID                   { get; set; }
    
    public int              PromoID                  { get; set; }
    
    public string           Name                     { get; set; }
    
    public string           Picture                  { get; set; }
    
    public string           Discount                 { get; set; }
    
    public double           EndTime                  { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        PackID   = json.ToJSONInt("pack_id", 0);

        PromoID  = json.ToJSONInt("promo_id", 0);

        Name     = json.ToJSONString("name", string.Empty);

        Picture  = json.ToJSONString("picture", string.Empty);

        Discount = json.ToJSONString("discount", string.Empty);

        // The end time is read as an int and widened to double, so it holds whole values only.
        EndTime  = json.ToJSONInt("end_time", 0);
    }
}
