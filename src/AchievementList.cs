using UnityEngine;
using DorvaDex.Data;

public class AchievementList : SwipeGrid
{
  public tk2dTextMesh none;

  /// <summary>
  /// Loads immediately, so the list has data before the first update event arrives.
  /// </summary>
  void Awake()
  {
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

  /// <summary>
  /// Returns 0 before any data has been loaded.
  /// </summary>
  public int getCount()
  {
    if (_dataSource != null)
    {
      return _dataSource.Count;
    }

    return 0;
  }

  public void RefreshData()
  {
  }

  void onDataUpdated()
  {
    _dataSource = Managers.Achievement.getAchievements();
    // Order: complete entries first, then larger endTime first, then ascending id. For example,
    // endTimes 500, 200 and 0 sort in that order. Every element must be a ServiceAchievementData
    // or the cast throws. Before the manager has any data there is no list to sort.
    _dataSource?.Sort(delegate(DataObject i1, DataObject i2)
      {
      ServiceAchievementData a1 = (ServiceAchievementData)i1;
      ServiceAchievementData a2 = (ServiceAchievementData)i2;

      if (a1.isComplete() != a2.isComplete())
      {
        return a2.isComplete().CompareTo(a1.isComplete());
      }
      else
      {
        if (a1.endTime != a2.endTime)
        {
          return a2.endTime.CompareTo(a1.endTime);
        }
        else
        {
          return a1.achievement_id.CompareTo(a2.achievement_id);
        }
      }

      });

    _dirty = true;
  }
}// end of class
