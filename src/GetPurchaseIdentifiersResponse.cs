/*
 * Reads the list of purchase identifiers from the reply's identifiers field, after the shared base
 * parsing.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetPurchaseIdentifiersResponse : GameServiceResponse
{
	public List<ServicePurchaseIdentifierData> Identifiers;
	
	public GetPurchaseIdentifiersResponse()
	{
		
	}
	
	public GetPurchaseIdentifiersResponse(JSONObject json) : base(json)
	{	
		Identifiers = ((JSONObject)json).ToJSONList<ServicePurchaseIdentifierData>("identifiers");
	}
}
