/*
 * Shows the details of the selected achievement: its texts, rewards, optional unit and portrait, a
 * countdown for timed entries, and buttons to claim it or jump to the screen that advances it. The
 * achievement manager's list comes in on Awake and on each "ACHIEVEMENTS_UPDATED" message. When
 * nothing is selected, the first entry is loaded. Loading an entry records its id, which is sent
 * back when completing it. Loading also makes the swipe list refresh, so the cells can redraw
 * their highlight from getSelectedAchievement.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class AchievementPopup : Popup
{
  public tk2dTextMesh NameLabel;
  public tk2dTextMesh DescriptionLabel;
  public tk2dTextMesh GoldLabel;
  public tk2dTextMesh WarBondLabel;
  public tk2dTextMesh TimeLeftLabel;
  public GameObject rewardFrame;
  public UnitInfoThumbnail unitThumbnail;
  public tk2dSprite Portrait;
  public tk2dButton ViewAchievementButton;
  public tk2dButton CompleteAchievementButton;
  public HomeBaseController controller;
  public AchievementList achievementList;
  public UnitInfoPopup unitInfoPopup;
  private ServiceAchievementData data;

  private List<DataObject> dataList;
  /// <summary>
  /// 0 means nothing is selected. Default selection happens only while it is 0, and completing an
  /// achievement sends this id.
  /// </summary>
  private int selectedAchievementID = 0;
  /// <summary>
  /// Seconds left until the next countdown refresh.
  /// </summary>
  private float updateTimer = 1f;

  protected override void Awake()
  {
    base.Awake();
    Messenger.AddListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
    onDataUpdated();
  }

  void OnDestroy()
  {
    try
    {
      Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
    }
    catch { }
  }

  void Update()
  {
    // The countdown runs only while a timed entry is loaded. The timer resets to a flat 1 second,
    // so at 60 frames per second the label changes about every 60 frames.
    if (data != null && data.endTime > 0)
    {
      updateTimer -= Time.deltaTime;
      if (updateTimer <= 0)
      {
        updateTimer = 1f;
        updateTime();
      }
    }
  }

  public int getNumAchievements()
  {
    return achievementList.getCount();
  }
  public override void OpenPopup()
  {
    base.OpenPopup();
    // Clearing the id first makes every open select the first list entry, when there is one,
    // instead of the earlier selection.
    selectedAchievementID = 0;
    selectDefaultAchievement();     // Automatically select first achievement
  }

  private void selectDefaultAchievement()
  {
    if (selectedAchievementID == 0 && dataList != null && dataList.Count > 0)
    {
      LoadAchievement(dataList[0] as ServiceAchievementData);
    }
  }
  void updateTime()
  {
    // The time left is endTime minus the current game time. For example, endTime 1000 at second
    // 940 gives 60 seconds, formatted by TimeDigital.
    TimeLeftLabel.text = string.Empty + FormatUtils.TimeDigital(data.endTime - DorvaDex.AbstractManagers.GameTime.seconds);
  }
  public void LoadAchievement(ServiceAchievementData data)
  {
    // The data is stored even when it tests false. Every optional widget is then reset before
    // being turned on again for this entry.
    this.data = data;
    WarBondLabel.gameObject.SetActive(false);
    GoldLabel.gameObject.SetActive(false);
    unitThumbnail.gameObject.SetActive(false);
    Portrait.gameObject.SetActive(true);
    TimeLeftLabel.gameObject.SetActive(false);

    if (data)
    {
      // Recording the id also stops onDataUpdated from replacing this selection with the first
      // entry.
      selectedAchievementID = data.achievement_id;

      NameLabel.text = data.name;
      DescriptionLabel.text = data.description;
      CompleteAchievementButton.gameObject.SetActive(false);
      ViewAchievementButton.gameObject.SetActive(false);

      if (data.progress >= data.max_progress)
      {
        CompleteAchievementButton.gameObject.SetActive(true);
      }
      else
      {
        ViewAchievementButton.gameObject.SetActive(data.type > 0);
      }

      if (data.endTime > 0)
      {
        TimeLeftLabel.gameObject.SetActive(true);
        updateTime();
      }

      if (data.gold > 0)
      {
        GoldLabel.text = string.Empty + data.gold;
        GoldLabel.gameObject.SetActive(true);
      }
      if (data.wb > 0)
      {
        WarBondLabel.text = string.Empty + data.wb;
        WarBondLabel.gameObject.SetActive(true);
      }

      // The unit thumbnail appears only for a unit with a positive CardID, and onUnitTapped opens
      // that unit.
      if(data.unit != null && data.unit.CardID > 0)
      {
        unitThumbnail.LoadCard(data.unit);
        unitThumbnail.gameObject.SetActive(true);
      }

      // An empty portrait name or "0" falls back to the "elia" sprite.
      if (data.portrait.Length > 0 && data.portrait != "0")
      {
        Managers.Sprite.SwapSprite(Portrait, TSprite.UI, data.portrait);
      }
      else
      {
        Managers.Sprite.SwapSprite(Portrait, TSprite.UI, "elia");
      }
    }
    else
    {
      NameLabel.text = string.Empty;
      DescriptionLabel.text = string.Empty;
      ViewAchievementButton.gameObject.SetActive(false);
    }

    // This runs after the progress check, so it decides the view button's final visibility; with
    // no data the button stays hidden.
    if (data)
    {
      setupViewButton();
    }
    // Show selection around this achievement.
    achievementList.ForceUpdate();
  }

  public int getSelectedAchievement()
  {
    // AchievementBox compares its own id against this value to choose its frame.
    if (data)
    {
      return data.achievement_id;
    }
    else
    {
      return 0;
    }
  }

  /// <summary>
  /// Sets up the view button visibility.
  /// </summary>
  public void setupViewButton()
  {
    // The button is shown first and then hidden only for LEVEL_TYPE. Every other type, listed or
    // not, keeps it visible.
    ViewAchievementButton.gameObject.SetActive(true);
    switch (data.type)
    {
    case ServiceAchievementData.BATTLE_TYPE:
      break;
    case ServiceAchievementData.HELI_UPGRADE_TYPE:
      break;
    case ServiceAchievementData.LEVEL_TYPE:
      ViewAchievementButton.gameObject.SetActive(false);
      break;
    case ServiceAchievementData.UNIT_UPGRADE_TYPE:
      break;
    case ServiceAchievementData.MISSION_TYPE:
      break;
    case ServiceAchievementData.KONG_TYPE:
      break;
    }

  }

  public void OnViewAchievement()
  {
    // The popup closes before any navigation. Types with no case here, such as LEVEL_TYPE, only
    // close it.
    ClosePopup();
    switch (data.type)
    {
    case ServiceAchievementData.BATTLE_TYPE:
      // A squad that needs repairs is sent to the squads screen with a message instead of the map.
      // The mission case applies the same check.
      if(Managers.Deck.needsRepairs())
      {
        controller.onTapSquads(false);
        Managers.ScreenMgr.Say("Your squad is currently destroyed and cannot be launched.");
      }
      else
      {
        controller.onTapMap();
        Managers.ScreenMgr.ScreenParams.Add("pvp", "1");
      }
      break;
    case ServiceAchievementData.HELI_UPGRADE_TYPE:
        controller.onTapUpgradeHeli(data.upgradeID);
      break;
	  case ServiceAchievementData.UNIT_UPGRADE_TYPE:
        controller.onTapSquads(false);
      break;
	  case ServiceAchievementData.MISSION_TYPE:
        if(Managers.Deck.needsRepairs())
        {
            controller.onTapSquads(false);
            Managers.ScreenMgr.Say("Your squad is currently destroyed and cannot be launched.");
        }
        else
        {
            controller.onTapMap();
            Managers.ScreenMgr.ScreenParams.Add("campaign_id", string.Empty + data.campaign_id);
        }
      break;
    case ServiceAchievementData.KONG_TYPE:
        controller.onTapKong();
      break;
    case ServiceAchievementData.FUSION_TYPE:
        controller.onTapArmory();
      break;
    }
  }

  public void OnCompleteAchievement()
  {
    // After the id is sent, it is cleared, so the next open or data update selects the first entry
    // again.
    Managers.Achievement.completeAchievement(selectedAchievementID);
    selectedAchievementID = 0;
    ClosePopup();
  }

  void onDataUpdated()
  {
    // The list reference is replaced each time. The first entry is loaded only while nothing is
    // selected.
    dataList = Managers.Achievement.getAchievements();
    selectDefaultAchievement();
  }

  #region Unit Slot 

  public void onUnitTapped()
  {
    unitInfoPopup.OpenPopup(data.unit);
  }

  #endregion
}
