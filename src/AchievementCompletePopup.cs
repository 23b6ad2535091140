/*
 * Shows the rewards of newly completed achievements, one entry at a time. The
 * "ACHIEVEMENTS_COMPLETED" message delivers a list, and this popup keeps a reference to that same
 * list. Each shown entry is removed from it, so every close goes on to the next entry until the
 * list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class AchievementCompletePopup : Popup
{
  public tk2dTextMesh NameLabel;
  public tk2dTextMesh GoldLabel;
  public tk2dTextMesh WarBondLabel;
  List<DataObject> dataList;
  public AudioClip completedSound;
  protected override void Awake()
  {
    base.Awake();
    Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", onDataUpdated);
  }

  void OnDestroy()
  {
    // Any exception from removing the listener during teardown is swallowed.
    try
    {
      Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", onDataUpdated);
    }
    catch { }
  }
  public override void OpenPopup()
  {
    base.OpenPopup();
    // This sound plays on every open. LoadAchievement also plays completedSound just before
    // opening, so both sound.
    Managers.Audio.PlaySound("objective_complete");
  }

  public override void ClosePopup()
  {
    base.ClosePopup();
    // This works only because onDataUpdated already removed the entry being shown, so the next
    // entry comes up.
    if(dataList != null && dataList.Count > 0)
    {
      onDataUpdated(dataList);
    }
  }

  public void LoadAchievement(ServiceAchievementData data)
  {
    // Both reward labels are hidden first, so only rewards above zero end up visible.
    WarBondLabel.gameObject.SetActive(false);
    GoldLabel.gameObject.SetActive(false);

    if(data)
    {
      Managers.Audio.PlaySound(completedSound);
      NameLabel.text = data.name;
      if(data.gold > 0)
      {
        GoldLabel.text = string.Empty + data.gold;
        GoldLabel.gameObject.SetActive(true);
      }
      if(data.wb > 0)
      {
        WarBondLabel.text = string.Empty + data.wb;
        WarBondLabel.gameObject.SetActive(true);
      }

      OpenPopup();
    }
    else
    {
      NameLabel.text = string.Empty;
    }
  }

  /// <summary>
  /// Takes entries from the caller's list, removing each, until one opens the popup. Entries with
  /// no gold and no war bonds are dropped without opening it.
  /// </summary>
  void onDataUpdated(List<DataObject> dataList)
  {
    this.dataList = dataList;
    if((dataList != null ) && (dataList.Count > 0))
    {
      ServiceAchievementData data = dataList[0] as ServiceAchievementData;
      if(data.gold > 0 || data.wb > 0)
      {
        LoadAchievement(data);
      }
      dataList.Remove(data);
      if(data.gold <= 0 && data.wb <= 0)
      {
        onDataUpdated(dataList);
      }
    }
  }
}
