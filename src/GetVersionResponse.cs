/*
 * Adds nothing to the base parsing, which runs the version check.
 */
using DorvaDex.Data;

public class GetVersionResponse : GameServiceResponse
{
	public GetVersionResponse()
	{
	}
	
	public GetVersionResponse(JSONObject json) : base(json)
	{
		
	}
	
}
