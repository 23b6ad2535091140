/*
 * Briefly shows the manager's first achievement as a fading banner that reads "Objective Complete"
 * or "Current Objective" along with its name. open does its work only when the first entry differs
 * from the one already shown. It hides the banner when the list is empty. Update counts down
 * `duration` seconds after the banner appears and then hands off to the fader.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class AchievementTooltip : MonoBehaviour
{
  public tk2dTextMesh statusLabel;
  public tk2dTextMesh nameLabel;
  private ServiceAchievementData data;
  private float timeLeft = 0f;

  public float duration = 5.0f;
  public FadeChildren fader;

  protected void Awake()
  {
  }

  void OnDestroy()
  {
    try
    {
    }
    catch { }
  }

  void Update()
  {
    // The guard makes the fader call happen once per showing, because timeLeft stays at or below
    // zero afterwards.
    if (timeLeft > 0)
    {
      timeLeft -= Time.deltaTime;
      if (timeLeft <= 0)
      {
        fader.fade(1f, 0, 2f, true);
      }
    }
  }

  public void onDataUpdated()
  {
    open();
  }

  public void open()
  {
    List<DorvaDex.Data.DataObject> achievementRef = Managers.Achievement.getAchievements();
    if (achievementRef.Count <= 0)
    {
      gameObject.SetActive(false);
    }
    else 
    {
      // An unchanged first entry leaves the banner and its timer untouched, so repeated updates
      // don't restart it.
      if (data != (ServiceAchievementData)achievementRef[0])
      {
        data = (ServiceAchievementData)achievementRef[0];
        if (data.progress >= data.max_progress )
        {
          statusLabel.color = Color.yellow;
          statusLabel.text = "Objective Complete";
        }
        else
        {
          statusLabel.color = Color.grey;
          statusLabel.text = "Current Objective";          
        }
        fader.fade(0f, 1f, 1f, false);
        nameLabel.text = data.name;
        gameObject.SetActive(true);
        // The countdown restarts only when a new entry is shown, for example 5 seconds with the
        // default duration.
        timeLeft = duration;
      }
    }
  }



}
