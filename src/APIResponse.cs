/*
 * Parses a full game-service reply and spreads its parts across the game's managers. The
 * constructor runs the base parsing first, then reads each optional field. Some fields, such as
 * factions, equipment, inventory, fusion recipes, upgrade definitions, active events and store
 * prices, go to their managers at once. Decks, cards, tasks, upgrades, locations and campaigns are
 * only kept in properties. Once DorvaDex.AbstractManagers.IsReady is true, the constructor also
 * calls updateData, which pushes the kept values and broadcasts messages, and then
 * updateNotifications, which schedules local notifications; both are also public.
 */
using System;
using System.Globalization;
using DorvaDex.Data;
using System.Collections.Generic;

public class APIResponse : GameServiceResponse
{
  /// <summary>
  /// Filled only when the reply has factions; it is passed to the faction manager and not read
  /// again in this class.
  /// </summary>
  private List<ServiceFactionData> factions;
  private ServiceFactionInfoData factionInfo;
  /// <summary>
  /// Left null unless the reply has member_deck; unlike most fields, no manager receives it here.
  /// </summary>
  public ServiceDeckData memberDeck;

  public APIResponse ()
  {
  }

  public ServiceUserData userData
  { get; set; }

  public ServiceUserTaskData userTaskData
  { get; set; }

  public int serverTime
  { get; set; }
  public List<ServiceStoreItemData> StoreItems
  { get; set; }
  public List<ServiceCardData> NewCards
  { get; set; }
  public ServiceStoreItemData StoreBanner
  { get; set; }
  public List<ServiceUpgradeData> Upgrades
  { get; set; }

  public int collectedMoney
  { get; set; }

  public List<ServiceEquipmentData> Equipment
  { get; set; }

  public List<ServiceInventoryData> Inventory
  { get; set; }

  public ServiceCombatData BattleData
  { get; set; }
  
  public  List<ServiceCardData> Cards
  { get; set; }
  public  List<ServiceDeckData> Decks
  { get; set; }
  public List<ServiceEventData> Events
  { get; set; }
  public List<Location> Locations
  { get; set; }
  public List<ServiceCampaignData> CurrentCampaigns
  { get; set; }
  
  /// <summary>
  /// Holds ServiceRivalData instances built from hunting_targets; null when that field is absent.
  /// </summary>
  public List<DataObject> rivals
  { get; private set; }
  
  public  string newRival
  { get; private set; }
  
  public JSONObject commonFields
  { get; private set; }
  
  public ServiceUnitFusionData unitFusionInfo
  { get; private set; }

  public ServiceItemFusionData itemFusionInfo
  { get; private set; }

  /// <summary>
  /// Steps run in order, so fusion recipes and upgrade definitions reach their managers before
  /// updateNotifications, at the end, calls getFusionByID and getDefinition on those managers.
  /// </summary>
  public APIResponse(JSONObject json)
  : base(json)

  {
      // mapField yields null when user_data is missing, so the player manager is only updated when
      // the reply carries it.
      userData = mapField<ServiceUserData>(json, "user_data");
      if (userData != null)
      {
          Managers.Player.UpdateUserData(userData);
      }

      userTaskData = mapField<ServiceUserTaskData>(json, "user_tasks");
      
      // Read whether or not the field exists; updateData broadcasts it only when it is above zero.
      collectedMoney = JSONUtils.ToJSONInt(json, "collected_money");

      if ( json.HasField ( "locations" ) )
      {
          // Stored only; updateData later assigns it, and CurrentCampaigns below, to the mission
          // manager.
          Locations = json.ToJSONList<Location>( "locations" );
      }

      if ( json.HasField ( "current_campaigns" ) )
      {
          CurrentCampaigns = json.ToJSONList<ServiceCampaignData>( "current_campaigns" );
      }
      
      if (json.HasField("factions"))
      {
          factions = json.ToJSONList<ServiceFactionData>( "factions" );
          Managers.Faction.UpdateFactions(factions);
      }
            
      if (json.HasField("faction_levels"))
      {
          List<ServiceFactionLevelData> factionLevels = json.ToJSONList<ServiceFactionLevelData>("faction_levels" );
          Managers.Faction.UpdateFactionLevels(factionLevels);
      }

      if (json.HasField ("member_deck"))
      {
          memberDeck = new ServiceDeckData (json.GetField ("member_deck"));
      }

      if (json.HasField("faction_info"))
      {
          factionInfo = new ServiceFactionInfoData(json.GetField("faction_info"));
          Managers.Faction.UpdateMyFaction(factionInfo);
      }
      
      if (json.HasField("faction_config"))
      {
          JSONObject config = json.GetField("faction_config");
          // level_req falls back to 1 when faction_config lacks it.
          Managers.Faction.setConfig(JSONUtils.ToJSONInt(config, "level_req", 1));
      }
      
      if (json.HasField("equipment"))
      {
          Equipment = json.ToJSONList<ServiceEquipmentData>("equipment");
          Managers.Equipment.setEquipmentData(Equipment);
      }

      if (json.HasField("user_inventory"))
      {
          Inventory = json.ToJSONList<ServiceInventoryData>("user_inventory");
          Managers.Inventory.setInventory(Inventory);
      }
      
      if(json.HasField("common_fields"))
      {
        // Handed to analytics at the end of the constructor, and only when the managers are ready.
        commonFields = json.GetField("common_fields");
      }
      
      if (json.HasField("store_items"))
      {
          StoreItems = json.ToJSONList<ServiceStoreItemData>("store_items");
      }

      if (json.HasField("store_banner"))
      {
          StoreBanner = new ServiceStoreItemData( json.GetField("store_banner"));
      }
      
      
      if (json.HasField("new_units"))
      {
          NewCards = json.ToJSONList<ServiceCardData>("new_units");
      }

      if (json.HasField("fusion_recipes"))
      {
          List<ServiceFusionData> fusionData = json.ToJSONList<ServiceFusionData>("fusion_recipes");
          Managers.Fusion.setFusionData ( fusionData );
      }
      
      if (json.HasField("unit_fusion_info"))
      {
        unitFusionInfo = new ServiceUnitFusionData(json.GetField("unit_fusion_info"));
      }

      if (json.HasField("item_fusion_info"))
      {
          itemFusionInfo = new ServiceItemFusionData(json.GetField("item_fusion_info"));

      }

      // Stored only; updateData hands these to the upgrade manager and broadcasts
      // UPGRADES_UPDATED.
      if (json.HasField("base_upgrades"))
          Upgrades = json.ToJSONList<ServiceUpgradeData>("base_upgrades");
     
      if (json.HasField("upgrades_data"))
      { 
          List<ServiceUpgradeDefinition> data = json.ToJSONList<ServiceUpgradeDefinition> ( "upgrades_data" );
          Managers.Upgrade.setUpgradeData(data);
      }

      if (json.HasField("user_units")) 
      {
          Cards = new List<ServiceCardData> ();
          JSONObject units = json.GetField ("user_units");
          // Null entries are skipped.
          foreach (JSONObject unit in units.list) 
          {
              if (unit) 
              {
                  Cards.Add (new ServiceCardData ( unit ));
              }
          }
      }
      
      if (json.HasField("active_events"))
      {
          Events = new List<ServiceEventData>();
          foreach (JSONObject evt in json.GetField("active_events").list)
          {
              if (evt)
              {
                  Events.Add(new ServiceEventData(evt));
              }
          }
          // The manager receives the filtered list, without the skipped null entries.
          Managers.Events.setActiveEvents(Events);
      }

      if (json.HasField("user_decks")) 
      {
          Decks = new List<ServiceDeckData> ();
          foreach (JSONObject deck in json.GetField("user_decks").list) 
          {
              if (deck) 
              {
                  Decks.Add (new ServiceDeckData (deck));
              }
          }
      }

      // BattleData is never null after this if/else. That lets the unit_sp_gained block below
      // assign to it without a check, and lets MatchFound read it.
      if (json.HasField("battle_data") ) 
      {
          BattleData = new ServiceCombatData(json.GetField("battle_data"));
      }
      else
      {
          BattleData = new ServiceCombatData();
      }

      if ( json.HasField("unit_sp_gained"))
      {
          // Level-up gains go onto BattleData whether it came from battle_data or is the empty
          // default.
          BattleData.CardLevelUpData = json.ToJSONList<ServiceCardLevelUpData>( "unit_sp_gained" );
      }

      if (json.HasField("hunting_targets"))
      {
        rivals = new List<DataObject>();
        foreach (JSONObject rival in json.GetField("hunting_targets").list)
          rivals.Add(new ServiceRivalData(rival));
      }
            
      if (json.HasField("new_rival"))
        newRival = JSONUtils.ToJSONString(json, "new_rival");

      if (json.HasField("sc_b"))
      {
          // Store pricing values arrive as strings with a dot for decimals, whatever the device's
          // culture; float.Parse throws on malformed text.
          Managers.Store.SC_BASE = float.Parse( JSONUtils.ToJSONString(json, "sc_b", "0"), CultureInfo.InvariantCulture);
      }

      if (json.HasField("sc_e"))
      {
          // Same dot-decimal parsing as sc_b, applied to the store's remaining price constants.
          Managers.Store.SC_EXP = float.Parse(JSONUtils.ToJSONString(json, "sc_e", "0"), CultureInfo.InvariantCulture);
      }

      if (json.HasField("hc_f"))
      {
          Managers.Store.HC_FREE = float.Parse(JSONUtils.ToJSONString(json, "hc_f", "0"), CultureInfo.InvariantCulture);
      }
      if (json.HasField("hc_ph"))
      {
          Managers.Store.HC_PER_HOUR = float.Parse(JSONUtils.ToJSONString(json, "hc_ph", "0"), CultureInfo.InvariantCulture);
      }

      if (json.HasField("hc_e"))
      {
          Managers.Store.HC_EXP = float.Parse(JSONUtils.ToJSONString(json, "hc_e", "0"), CultureInfo.InvariantCulture);
      }

      // Otherwise the stored values stay on this object until updateData and updateNotifications
      // are called on it.
      if (DorvaDex.AbstractManagers.IsReady)
      {
          updateData();
          updateNotifications();
          // Assigned even when the reply had no common_fields, in which case null is passed.
          Managers.Analytics.CommonFields = commonFields;
      }
  }

  /// <summary>
  /// Does nothing when userTaskData is null. Otherwise it calls clearNotifications and then
  /// schedules one notification for each task whose ID or index is above zero. Each delay is end
  /// time minus current game seconds: ForgeEndTime 1000 with GameTime.seconds 940 gives 60.
  /// </summary>
  public void updateNotifications()
  {
      if (userTaskData !=  null)
      {
          Zaldatra.Utils.AppUtil.clearNotifications();
          
          if (userTaskData.ForgeItem > 0)
          {
              var fusion = Managers.Fusion.getFusionByID(userTaskData.ForgeItem);

              Zaldatra.Utils.AppUtil.scheduleNotification("fusion", userTaskData.ForgeEndTime - DorvaDex.AbstractManagers.GameTime.seconds,
                  "Fusion", "Your " + fusion.Name + " fusion has completed!");
          }

          if (userTaskData.BaseUpgradeIndex > 0)
          {
              var definition = Managers.Upgrade.getDefinition(userTaskData.BaseUpgradeIndex);

              Zaldatra.Utils.AppUtil.scheduleNotification("research", userTaskData.BaseUpgradeEndTime - DorvaDex.AbstractManagers.GameTime.seconds,
                  "Research", "Your " + definition.Name + " research has completed.");
          }

          if (userTaskData.UnitUpgradeIndex > 0)
          {
              // The task index is a deck card ID; that card's CardID then gives the card
              // definition whose Name appears in the message.
              var unit = Managers.Deck.getCard(userTaskData.UnitUpgradeIndex);
              var cardData = Managers.Card.GetCardByID(unit.CardID);

              Zaldatra.Utils.AppUtil.scheduleNotification("unit_upgrade", userTaskData.UnitUpgradeEndTime - DorvaDex.AbstractManagers.GameTime.seconds,
                  "Upgrade", "Your " + cardData.Name + " upgrade has completed.");
          }
      }
      
  }

  /// <summary>
  /// Pushes only the stored values that are non-null; a reply without decks or cards, for instance,
  /// skips those manager calls.
  /// </summary>
  public void updateData()
  {
    if (Decks != null)
    {
      Managers.Deck.UpdateDecks(Decks);
    }

    if (Cards != null)
    {
      Managers.Deck.UpdateInventory(Cards);
    }

    if (userTaskData != null)
    {
      Managers.Player.taskData = userTaskData;
    }

    if (Upgrades != null)
    {
        Managers.Upgrade.updateUpgradeData(Upgrades);
        Messenger.Broadcast("UPGRADES_UPDATED");
    }

    if (Locations != null)
    {
        Managers.Mission.Locations = Locations;
    }

    if (CurrentCampaigns != null)
    {
        Managers.Mission.CurrentCampaigns = CurrentCampaigns;
    }

    // Zero or negative amounts send no COLLECTED_MONEY broadcast.
    if (collectedMoney > 0)
    {
        Messenger< int >.Broadcast("COLLECTED_MONEY", collectedMoney);
    }

    if (NewCards != null)
    {
        Messenger<List<ServiceCardData>>.Broadcast("NEW_UNITS_RECEIVED", NewCards);
    }
    
  }

  /// <summary>
  /// Builds a T with its parameterless constructor and lets Map fill it from the named sub-object.
  /// Returns null when the field is missing, which callers treat as the absent signal.
  /// </summary>
  private T mapField<T>(JSONObject json, string field) where T : ServiceData, new()
  {
    if (json.HasField(field))
    {
      T serviceData = new T();
      serviceData.Map(json.GetField(field));
      return serviceData;
    }

    return null;
  }

  public Boolean HasUserData 
  { 
    get 
    { 
      return userData != null;
    }
  }

  /// <summary>
  /// Both IDs must be positive: HostID 12 with BattleID 0 yields false.
  /// </summary>
  public Boolean MatchFound
  {
    get
    {
      return BattleData != null && BattleData.HostID > 0 && BattleData.BattleID > 0;
    }
  }
}
