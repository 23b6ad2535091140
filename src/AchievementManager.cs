/*
 * Keeps the achievement lists received from the service and reports game milestones to the
 * platform's social achievements and leaderboard. UpdateAchievements stores the current list and
 * remembers one achievement whose opening speech has not been seen. The SCREEN_LOADED listener
 * added in Startup plays that speech on the next Base screen load and marks it viewed in
 * PlayerPrefs. UpdateCompleted stores completed achievements and broadcasts them unless the player
 * is in battle; BroadcastCompleted resends the stored list when called. The record methods map
 * game events to achievement ids and report progress only when a local user is signed in.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Achievement Manager")]
public class AchievementManager : GameManager
{
	//	VARIABLES
	private const string ACHIEVEMENT_MISSION_3 = "CgkIk4yRiuALEAIQAQ";
	private const string ACHIEVEMENT_MISSION_503 = "CgkIk4yRiuALEAIQAg";
	private const string ACHIEVEMENT_MISSION_619 = "CgkIk4yRiuALEAIQAw";
	private const string ACHIEVEMENT_FUSE_EQUIPMENT = "CgkIrIucgOkDEAIQBA";
	private const string ACHIEVEMENT_FUSE_EQUIPMENT_8 = "";
	private const string ACHIEVEMENT_FUSE_DARIUS = "CgkIk4yRiuALEAIQBQ";
	private const string ACHIEVEMENT_GET_T3 = "CgkIk4yRiuALEAIQBg";
	private const string ACHIEVEMENT_GET_T4 = "CgkIk4yRiuALEAIQBw";
	private const string ACHIEVEMENT_GET_T5 = "CgkIk4yRiuALEAIQCA";
	private const string ACHIEVEMENT_BARREL_ROLL = "CgkIk4yRiuALEAIQDQ";
	private const string ACHIEVEMENT_PVP_1000 = "CgkIk4yRiuALEAIQCQ";
	private const string ACHIEVEMENT_PVP_2000 = "CgkIk4yRiuALEAIQCg";
	private const string ACHIEVEMENT_PVP_4000 = "CgkIk4yRiuALEAIQCw";
	/// <summary>
	/// Leaderboard id that recordPvpRating reports the raw rating to.
	/// </summary>
	private const string LEADERBOARD_PVP = "CgkIk4yRiuALEAIQDA";
	
	/// <summary>
	/// Last list given to UpdateAchievements, stored as DataObjects; hasReadyAchievement and
	/// hasReadyAchievements cast each entry back to ServiceAchievementData. It is null until the
	/// first update, and both methods treat that as having no achievements.
	/// </summary>
	private List<DataObject> _achievements = null;
	private List<DataObject> _completed = null;
	/// <summary>
	/// Achievement whose speechOpen lines wait for the next Base screen load; cleared once it is
	/// handled.
	/// </summary>
	private ServiceAchievementData newAchievement = null;

	public bool hasViewedAchievement(int achievement_id)
	{
		// The key exists once setViewedAchievement has run, so the stored value itself is never
		// read, and the flag lasts between sessions through PlayerPrefs.
		return PlayerPrefs.HasKey("viewed_achievement."+achievement_id);
	}
	public void setViewedAchievement(int achievement_id)
	{
		PlayerPrefs.SetInt("viewed_achievement."+achievement_id, 1);
	}
	
	public bool HasCompleted
	{
		get { return _completed != null && _completed.Count > 0; }
	}
	
	//	GENERAL
	public override void Startup()
	{
		_status = TManagerStatus.Started;
		Messenger.AddListener("SCREEN_LOADED", onScreenLoaded);
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
		Messenger.RemoveListener("SCREEN_LOADED", onScreenLoaded);
	}
	
	private bool hasReadyAchievement(int achievement_id)
	{
		if(_achievements == null) return false;
		
		foreach(DataObject achieve in _achievements)
		{
			ServiceAchievementData r = (ServiceAchievementData)achieve;
			if(r.achievement_id == achievement_id) return true;
		}
		return false;
	}
	
	public void UpdateAchievements(List<ServiceAchievementData> data)
	{
		foreach(ServiceAchievementData r in data)
		{
			// The check runs against the previous list, before _achievements is replaced, so only
			// an achievement that is new since the last update, has opening speech and is unviewed
			// qualifies. If several qualify, the last one in data wins because each match
			// overwrites newAchievement. On the first update _achievements is null, so every
			// unviewed entry with speech is a candidate.
			if(!hasReadyAchievement(r.achievement_id) && r.speechOpen.Count > 0 && !hasViewedAchievement(r.achievement_id))
			{
				newAchievement = r;
			}
		}
		
		_achievements = DataObject.convertDataList(data);
		Messenger.Broadcast("ACHIEVEMENTS_UPDATED");
	}
	
	public List<DataObject> getAchievements()
	{
		return _achievements;
	}

	public void UpdateCompleted(List<ServiceAchievementData> data)
	{
		_completed = DataObject.convertDataList(data);

		// In battle the list is stored but not broadcast.
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle)
		{
			return;
		}

		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}

	public void BroadcastCompleted()
	{
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}

	public bool hasReadyAchievements()
	{
		if(_achievements == null) return false;
		
		foreach(DataObject achieve in _achievements)
		{
			ServiceAchievementData r = (ServiceAchievementData)achieve;
			// An entry is ready once progress reaches max_progress, for example 10 of 10; entries
			// past it count too.
			if(r.progress >= r.max_progress) return true;
		}
		return false;
	}
	
	//	API
	public void completeAchievement(int achievement_id)
	{
		// The response contents are ignored: onUpdateAchievements only broadcasts
		// ACHIEVEMENTS_UPDATED and leaves _achievements as it is.
		StartCoroutine(Service.completeAchievement(achievement_id, onUpdateAchievements));
	}
	
	//	CALLBACKS
	public void onUpdateAchievements(APIResponse response)
	{
		Messenger.Broadcast("ACHIEVEMENTS_UPDATED");
	}
	
	public void onScreenLoaded()
	{
		// On any other screen newAchievement stays pending for a later load.
		if(Managers.ScreenMgr.CurrentScreen != TScreen.Base) return;
		
		if(newAchievement != null)
		{
			handleNewAchievement(newAchievement);
			// Cleared even when handleNewAchievement shows nothing, so each pending achievement is
			// handled once.
			newAchievement = null;
		}
	}
	
	private void handleNewAchievement(ServiceAchievementData achievement)
	{
		if(achievement.speechOpen.Count > 0)
		{
			Managers.ScreenMgr.DialogPopup.loadLines(achievement.speechOpen, false);
			// Marked viewed as soon as the lines are queued, so UpdateAchievements will not pick
			// it again.
			setViewedAchievement(achievement.achievement_id);
		}
	}
	
	//	HELPERS
    //  Cloud-Services for Social Achievements
	public void recordMissionProgress(int mission_id)
    {
        // Only missions 3, 503 and 619 map to achievements, and other ids report nothing. A
        // progress of 100 marks the achievement complete.
        switch (mission_id)
        {
        case 3:
            recordProgress(ACHIEVEMENT_MISSION_3, 100);
            break;
        case 503:
            recordProgress(ACHIEVEMENT_MISSION_503, 100);
            break;
        case 619:
            recordProgress(ACHIEVEMENT_MISSION_619, 100);
            break;
        }
    }
	
	/// <summary>
	/// Progress is sent as a percentage of the threshold, e.g. 1500 gives 150, 75 and 37.5, on the
	/// same 0-100 scale as the milestone reports elsewhere, which send 100.
	/// </summary>
	public void recordPvpRating(int rating)
	{
		recordProgress(ACHIEVEMENT_PVP_1000, rating * 100f / 1000);
		recordProgress(ACHIEVEMENT_PVP_2000, rating * 100f / 2000);
		recordProgress(ACHIEVEMENT_PVP_4000, rating * 100f / 4000);
		Social.ReportScore(rating, LEADERBOARD_PVP, null);
	}
	
	public void recordUnitAcquired(int rarity)
	{
		// The checks add up: rarity 5 reports T3, T4 and T5, while rarity 2 or below reports
		// nothing.
		if(rarity >= 3) recordProgress(ACHIEVEMENT_GET_T3, 100);
		if(rarity >= 4) recordProgress(ACHIEVEMENT_GET_T4, 100);
		if(rarity >= 5) recordProgress(ACHIEVEMENT_GET_T5, 100);
	}
	
	public void recordFuseEquipment(int item_id)
	{
		recordProgress(ACHIEVEMENT_FUSE_EQUIPMENT, 100);
	}
	
	public void recordFusion(int unit_id)
	{
		// Only fusing unit 503 reports an achievement.
		if(unit_id == 503)
		{
			recordProgress(ACHIEVEMENT_FUSE_DARIUS, 100);
		}
	}
	
	public void recordBarrelRoll()
	{
		recordProgress(ACHIEVEMENT_BARREL_ROLL, 100);
	}

	private void recordProgress(string id, float progress)
	{
		// The report is skipped when no user is signed in or the id is empty. Nothing is queued
		// for later, so events before sign-in go unrecorded, and the callback only logs the
		// result.
		if(Social.localUser != null && Social.localUser.authenticated && !string.IsNullOrEmpty(id))
		{
			Social.ReportProgress(id, progress, (bool success) => {
				Debug.Log("Record progress id=" + id + " success=" + success);
			});
		}
	}
}
