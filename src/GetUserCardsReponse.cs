/*
 * Builds the user's card list from user_cards, taking each card's ID from the matching key.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class GetUserCardsReponse : GameServiceResponse
{
  public GetUserCardsReponse ()
  {
  }
  
    public GetUserCardsReponse(JSONObject json) : base(json)
    {
        Cards = new List<ServiceCardData> ();
        int index = 0;
        JSONObject userCards = json.GetField ("user_cards");
        // user_cards is read without a presence check, so the reply must contain it. index also
        // moves past null entries, keeping keys and entries in step.
        foreach (JSONObject unit in userCards.list.ToArray()) 
        {
            if (unit) 
            {
                Cards.Add (new ServiceCardData (Convert.ToInt32(userCards.keys[index]), unit));
            }
            index++;
        }
    }

    public List<ServiceCardData> Cards {
        get;
        set;
    }
}
