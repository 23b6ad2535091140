/*
 * Holds a server reply carrying a message, user id, password and set id. Each is an empty string
 * or 0 when missing.
 */
using DorvaDex.Data;



public class ServiceRequestData : ServiceData
{
	public ServiceRequestData() {}
	
	public ServiceRequestData(JSONObject json)
	{
		Map(json);
	}
	
	public string	Message 				{ get; set; }
	public string 	UserID 					{ get; set; }
	public string 	Password 				{ get; set; }
	public int		SetID					{ get; set; }
	
    public override void Map(JSONObject json)
	{
		base.Map(json);
		
		Message = json.ToJSONString("message", string.Empty);
		
		UserID = json.ToJSONString("user_id", string.Empty);
		
		Password = json.ToJSONString("password", string.Empty);
		
		// The key is "set id", with a space.
		SetID = json.ToJSONInt("set id", 0);
	}
};
