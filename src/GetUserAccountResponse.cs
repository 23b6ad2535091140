/*
 * Reads account details from a reply: name, password and link strings, two flags, the current and
 * new user data, and the user's cards and decks. It only stores them and, unlike APIResponse,
 * hands nothing to managers beyond the base parsing.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;
using Zaldatra.Utils;

public class GetUserAccountResponse : GameServiceResponse
{
  public GetUserAccountResponse ()
  {
  }

  public GetUserAccountResponse(JSONObject json) : 
   base(json)  
  {
    
    NewPassword = JSONUtils.ToJSONString(json, "new_password");
    NewName = JSONUtils.ToJSONString(json, "new_name");
    NewUser = JSONUtils.ToJSONString(json, "new_user");
    NameMessage = JSONUtils.ToJSONString(json, "name_message");
    PlatformLink = JSONUtils.ToJSONString(json, "platform_link");
    // Any positive use_staging counts, while new_install must be exactly 1: a value of 2 sets
    // UseStaging but not IsNewInstall.
    UseStaging = JSONUtils.ToJSONInt(json, "use_staging") > 0;
    IsNewInstall = JSONUtils.ToJSONInt(json, "new_install") == 1;


    UserData = new ServiceUserData ( json.GetField ("user_data") );
    NewUserData = new ServiceUserData(json.GetField("new_user_data"));

    Cards = new List<ServiceCardData> ();
    int index = 0;
    JSONObject userCards = json.GetField ("user_cards");
    if(userCards != null){
      foreach (JSONObject unit in userCards.list) 
      {
	      if (unit) 
	      {
	          // Cards pair list entries with the object's keys by position. index advances even
	          // for skipped null entries, which keeps the keys and entries aligned.
	          Cards.Add (new ServiceCardData (Convert.ToInt32(userCards.keys[index]), unit));
	      }
	      index++;
	  }

      // Decks are read only when user_cards exists; otherwise Decks stays null.
      Decks = new List<ServiceDeckData> ();
      foreach (JSONObject deck in json.GetField("user_decks").list) 
      {
          if (deck) 
          {
              Decks.Add (new ServiceDeckData (deck));
          }
      }
    }
  }
  
  public string NewPassword { get; set; }

  public string NewName { get; set; }

  public string NewUser { get; set; }
  
  public string NameMessage { get; set; }

  public string PlatformLink { get; set; }

  public bool UseStaging { get; set; }

  public bool IsNewInstall { get; set; }

  public ServiceUserData UserData { get; set; }

  public ServiceUserData NewUserData { get; set; }

  public  List<ServiceCardData> Cards
  { get; set; }

  public  List<ServiceDeckData> Decks
  { get; set; }
}
