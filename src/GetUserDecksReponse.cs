/*
 * Builds the user's deck list from user_decks, skipping null entries; the field is read without a
 * presence check.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserDecksReponse : GameServiceResponse
{
	public GetUserDecksReponse() { }
	public GetUserDecksReponse(JSONObject json) : base(json)
	{
		Decks = new List<ServiceDeckData>();
		foreach (JSONObject deck in json.GetField("user_decks").list)
		{
			if (deck)
			{
				Decks.Add(new ServiceDeckData(deck));
			}
		}
	}
	
	public List<ServiceDeckData> Decks {
		get;
		set;
	}
}
