/*
 * Draws one achievement as a cell in a swipe list. It shows the icon, the name, a progress bar or
 * a complete label, and a frame that is highlighted when the achievement popup's selected id
 * matches this entry. Timed entries (endTime above zero) get a yellow name and a running pulse.
 * Tapping the cell hands its data to the popup, which loads it and then forces the list to update.
 */
using UnityEngine;

public class AchievementBox : SwipeElement
{
  public tk2dSprite icon;
  public tk2dTextMesh nameLabel;
  public AchievementPopup achievementPopup;
  public AudioClip tapSound;
  public ProgressBar progressBar;
  public tk2dTextMesh completeLabel;
  string achievement_id;
  int progress;
  int maxProgress;
  ServiceAchievementData achievementData;
  public PulseSprite pulse;

  public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
  {
    _index = index;
    // The data must be a ServiceAchievementData, because a failed cast leaves null and the reads
    // below would throw.
    achievementData = data as ServiceAchievementData;

    Managers.Sprite.SwapSprite(icon, TSprite.UI, getIcon());

    // Set border highlight color.
    tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
    if (sprite != null)
    {
      // The popup returns 0 when nothing is loaded, so this compares against 0 and the regular
      // frame is used.
      if (achievementPopup.getSelectedAchievement() == achievementData.achievement_id)
      {
        Managers.Sprite.SwapSprite(sprite, TSprite.UI, "selected_Frame");
      }
      else
      {
        Managers.Sprite.SwapSprite(sprite, TSprite.UI, "reg_frame");
      }
      sprite.Build();

    }

    nameLabel.text = achievementData.name;

    // Reaching or passing the maximum counts as done. For example, 10 of 10 hides the bar and
    // shows the complete label.
    if (achievementData.progress >= achievementData.max_progress)
    {
      progressBar.gameObject.SetActive(false);
      completeLabel.gameObject.SetActive(true);
    }
    else
    {
      progressBar.gameObject.SetActive(true);
      completeLabel.gameObject.SetActive(false);
      progressBar.SetValue(achievementData.progress, achievementData.max_progress);
    }

    if (achievementData.endTime > 0)
    {
      nameLabel.color = Color.yellow;
      pulse.enabled = true;
    }
    else
    {
      nameLabel.color = Color.white;
      pulse.enabled = false;
      pulse.clear();
    }
  }

  /// <summary>
  /// An explicit icon name wins. Otherwise the icon is picked by type, and any type not listed gets
  /// the player objective icon.
  /// </summary>
  string getIcon()
  {
    if (string.IsNullOrEmpty(achievementData.icon) == false)
    {
      return achievementData.icon;
    }

    switch(achievementData.type)
    {
    case ServiceAchievementData.BATTLE_TYPE:
    return "icon_pvp_objective";
    case ServiceAchievementData.HELI_UPGRADE_TYPE:
      return "icon_upgrade_objective";
    case ServiceAchievementData.LEVEL_TYPE:
      return "icon_level_objective";
    case ServiceAchievementData.UNIT_UPGRADE_TYPE:
      return "icon_unitupgrade_objective";
    case ServiceAchievementData.MISSION_TYPE:
      return "icon_story_objective";
    default:
      return "icon_player_objective";
    }

  }
  public void OnTappedButton()
  {
    Managers.Audio.PlaySound(tapSound);
    achievementPopup.LoadAchievement(achievementData);
  }
}
