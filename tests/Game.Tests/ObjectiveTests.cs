/*
 * Boots players from the server seed and drives objectives, events, the infopedia and the codex
 * through host commands, then reads the printed screen, the player's totals and the server's
 * record of the user. World.Run sends each command in turn, and grid elements are numbered from 1
 * in the order the list is shown. Officer gives the server's view of account 5000004, which lets
 * the tests compare what the client shows with what the server kept.
 */
using System.Collections.Generic;
using System.Linq;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The objectives, events, infopedia and codex jobs, driven as the host drives them.</summary>
	public class ObjectiveTests
	{
		/// <summary>The seed's player with objectives and events, on the Base screen.</summary>
		static void BootOfficerBase()
		{
			World.BootInto("Base", "5000004", "officer", "skipReview");
		}

		/// <summary>
		/// Read again on every use, so it always shows the server's current record.
		/// </summary>
		static GameServer.User Officer => World.Server.State.Users[5000004];

		[Fact]
		public void QuestButtonListsTheObjectivesWithRewardsAndTimeLeft()
		{
			BootOfficerBase();
			// The second element is Cross the Desert, which is not yet complete.
			World.Run("HomeBaseController onTapQuests", "achievementList/gridElement#2 OnTappedButton");
			string screen = Host.Program.Show();
			Assert.Contains("NameLabel: Cross the Desert", screen);
			Assert.Contains("GoldLabel: 1000", screen);
			// A day from the server's start: 24:00:00 or a second less.
			Assert.Matches("TimeLeftLabel: (24:00:00|23:59:5)", screen);
			Assert.Contains("nameLabel: Take the Harbor", screen);
			// Progress labels show the count done over the count needed.
			Assert.Contains("Label: 4/5", screen);
			Assert.Contains("Label: 5/10", screen);
		}

		[Fact]
		public void ClaimingACompleteObjectiveAddsItsRewardAndOnlyCompleteOnesOfferIt()
		{
			BootOfficerBase();
			World.Run("HomeBaseController onTapQuests", "achievementList/gridElement#2 OnTappedButton");
			Assert.DoesNotContain("CompleteAchievementButton", Host.Program.Show());
			// The server refuses an objective that is not complete, whoever asks.
			bool replied = false;
			Messenger.AddListener("ACHIEVEMENTS_UPDATED", () => replied = true);
			// Objective 9 is asked for directly, so this bypasses the button, which is hidden for
			// incomplete objectives.
			Managers.Achievement.completeAchievement(9);
			World.RunUntil(() => replied);
			Assert.Equal(9, Officer.Achievements.Count);
			// The server refused, so all 9 objectives remain and gold stays at 5000.
			Assert.Equal(5000, Managers.Player.Gold);
			// The first element, Take the Harbor, is complete, so its popup offers the claim
			// button.
			World.Run("achievementList/gridElement#1 OnTappedButton");
			Assert.Contains("CompleteAchievementButton", Host.Program.Show());
			World.Run("achievementPopup OnCompleteAchievement");
			World.RunUntil(() => Managers.Achievement.getAchievements().Count == 8);
			// The reward adds 500 gold, lifts war bonds to 105 and adds a unit, and the server
			// drops the objective.
			Assert.Equal(5500, Managers.Player.Gold);
			Assert.Equal(105, Managers.Player.WarBonds);
			Assert.Equal(5, Officer.Units.Count);
			Assert.DoesNotContain(Managers.Achievement.getAchievements(), a => ((ServiceAchievementData)a).name == "Take the Harbor");
			Assert.Equal(8, Officer.Achievements.Count);
		}

		[Fact]
		public void ViewGoesWhereEachObjectiveIsDone()
		{
			BootOfficerBase();
			// Sorted: Take the Harbor, Cross the Desert, Build Your Army, Upgrade the Bank, ..., Reach Level 10.
			World.Run("HomeBaseController onTapQuests", "achievementList/gridElement#9 OnTappedButton");
			Assert.DoesNotContain("ViewAchievementButton", Host.Program.Show());
			// The fourth element, Upgrade the Bank, sends the player to the helicopter popup.
			World.Run("achievementList/gridElement#4 OnTappedButton", "achievementPopup OnViewAchievement");
			Assert.Contains("heliPopup [popup]", Host.Program.Show());
			World.Run("HomeBaseController onTapQuests", "achievementList/gridElement#2 OnTappedButton");
			Host.Program.Run("achievementPopup OnViewAchievement");
			// The campaign parameter is set at once, before the Map scene has loaded.
			Assert.Equal("2", Managers.ScreenMgr.ScreenParams["campaign_id"]);
			World.RunUntil(() => Engine.LoadedLevel == "Map");
		}

		[Fact]
		public void CompletionPopupsShowOneAfterAnother()
		{
			BootOfficerBase();
			World.Run("HomeBaseController onTapQuests", "achievementPopup OnCompleteAchievement");
			World.RunUntil(() => Host.Program.Show().Contains("achievementCompletePopup [popup]"));
			Assert.Contains("NameLabel: Take the Harbor", Host.Program.Show());
			// Closing one completion popup shows the next one in the queue.
			World.Run("achievementCompletePopup CloseButtonTapped");
			string screen = Host.Program.Show();
			Assert.Contains("NameLabel: Build Your Army", screen);
			Assert.Contains("GoldLabel: 200", screen);
			World.Run("achievementCompletePopup CloseButtonTapped");
			Assert.DoesNotContain("achievementCompletePopup", Host.Program.Show());
			// One completed with neither credits nor Volt Coins opens none, and the next one still shows.
			Managers.Achievement.UpdateCompleted(new List<ServiceAchievementData> { new ServiceAchievementData(new JSONObject("{\"name\":\"Scout\"}")),
				new ServiceAchievementData(new JSONObject("{\"name\":\"Hold\",\"reward\":{\"sc\":300}}")) });
			// The Scout objective, which had no reward, opened no popup, so Hold is the one shown
			// right away.
			Assert.Contains("NameLabel: Hold", Host.Program.Show());
		}

		[Fact]
		public void NewObjectiveSpeechPlaysOnceAndTheBannerNamesTheFirstObjective()
		{
			BootOfficerBase();
			string screen = Host.Program.Show();
			Assert.Contains("allyText: Commander, enemy ships on the radar!", screen);
			Assert.Contains("statusLabel: Objective Complete", screen);
			Assert.Contains("nameLabel: Take the Harbor", screen);
			// The speech is marked as seen under objective 9's key, which stops it from playing
			// again.
			Assert.Equal(1, PlayerPrefs.GetInt("viewed_achievement.9"));
			Managers.ScreenMgr.DialogPopup.ClosePopup();
			Managers.ScreenMgr.NavigateTo(TScreen.Base);
			World.RunUntil(() => Engine.LoadedLevel == "Base" && GameObject.Find("HomeBaseController") != null);
			Engine.RunFrame();
			// Two frames give the base time to open the speech if it were going to.
			Engine.RunFrame();
			Assert.False(Managers.ScreenMgr.DialogPopup.isOpen());
		}

		[Fact]
		public void NewEventPopupGoesToTheEventsCampaign()
		{
			BootOfficerBase();
			Assert.Contains("nameLabel: Starter Week", Host.Program.Show());
			// The third element is Desert Offensive.
			World.Run("eventGrid/gridElement#3 OnTappedButton");
			Assert.Contains("nameLabel: Desert Offensive", Host.Program.Show());
			Host.Program.Run("newEventPopup onViewTapped");
			// Its view button sends the player to campaign 2 on the map.
			Assert.Equal("2", Managers.ScreenMgr.ScreenParams["campaign_id"]);
			World.RunUntil(() => Engine.LoadedLevel == "Map");
		}

		[Fact]
		public void EventListBrowsesTheActiveEvents()
		{
			BootOfficerBase();
			Assert.Equal(3, Managers.Events.getActiveEvents().Count);
			World.Run("eventGrid/gridElement#2 OnTappedButton");
			string screen = Host.Program.Show();
			Assert.Contains("descLabel: Pull units from the Supply Drop crate.", screen);
			Assert.Contains("nameLabel: Supply Drop", screen);
			Assert.Matches("timeLeftLabel: (24:00:00|23:59:5)", screen);
		}

		[Fact]
		public void PlatformAchievementsAreDroppedAndTheScoreRefusedWhenNobodyIsSignedIn()
		{
			World.BootVeteranBase();
			// The sign-in was tried at launch, but nobody is signed in.
			Assert.Equal(1, PlayerPrefs.GetInt("GPGStartup"));
			string output = DebugTests.Logged(() =>
			{
				Managers.Achievement.recordMissionProgress(3);
				Managers.Achievement.recordUnitAcquired(5);
				Managers.Achievement.recordPvpRating(1500);
			});
			Assert.DoesNotContain("Social: progress", output);
			// With nobody signed in, progress is dropped without a word, and the score is logged
			// exactly once.
			Assert.Single(output.Split('\n'), line => line.StartsWith("Social: score 1500"));
		}

		[Fact]
		public void InfopediaTabsListUnitsEquipmentAndSkills()
		{
			World.BootVeteranBase();
			// The infopedia opens on the units tab.
			World.Run("HomeBaseController OnTapInfopedia");
			Assert.Contains("nameLabel: Gunship", Host.Program.Show());
			World.Run("InfopediaPopup OnTapSkills");
			string screen = Host.Program.Show();
			Assert.Contains("Name: Pierce", screen);
			// Switching tabs replaces the list instead of adding to it.
			Assert.DoesNotContain("nameLabel: Gunship", screen);
			World.Run("InfopediaPopup OnTapEquipment");
			Assert.Contains("nameLabel: Evasion Module", Host.Program.Show());
		}

		[Fact]
		public void EntryShowsItsFusionTreeAndBackReturnsToTheList()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController OnTapInfopedia", "CardsPanel/Grid/gridElement#6 OnTappedUnit");
			// The fusion rows appear a few frames after the tap, so the test waits for them.
			World.RunUntil(() => Host.Program.Show().Contains("FuseFrom1"));
			string screen = Host.Program.Show();
			Assert.Contains("TitleTextSlot:  - Gunship", screen);
			Assert.Contains("nameLabel: Rifleman", screen);
			Assert.Contains("nameLabel: Scout", screen);
			// Tapping one of the units the Gunship is fused from opens that unit's entry, here the
			// Scout.
			World.Run("FuseFrom1 OnTappedUnitFrom");
			World.RunUntil(() => Host.Program.Show().Contains("FuseInto0"));
			Assert.Contains("TitleTextSlot:  - Scout", Host.Program.Show());
			// Pop leaves the entry and goes back to the list of cards.
			World.Run("UnitPanel Pop");
			Assert.Contains("CardsPanel", Host.Program.Show());
		}

		[Fact]
		public void EquipmentEntryShowsWhatItIsFusedFromAndInto()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController OnTapInfopedia", "InfopediaPopup OnTapEquipment", "EquipPanel/Grid/gridElement#3 OnTappedEquip");
			World.RunUntil(() => Host.Program.Show().Contains("FuseFrom1"));
			string screen = Host.Program.Show();
			Assert.Contains("TitleTextSlot:  - Evasion Module", screen);
			Assert.Contains("nameLabel: Combat Armor", screen);
			Assert.Contains("nameLabel: Rifle Scope", screen);
			// The first unit it is fused from is Combat Armor, which opens its own entry.
			World.Run("FuseFrom0 OnTappedEquipFrom");
			World.RunUntil(() => Host.Program.Show().Contains("FuseInto0"));
			Assert.Contains("TitleTextSlot:  - Combat Armor", Host.Program.Show());
		}

		[Fact]
		public void EntryOpensFromAnObjectivesUnit()
		{
			BootOfficerBase();
			// Goes from the objective's unit, to its info popup, to its codex entry.
			World.Run("HomeBaseController onTapQuests", "achievementPopup onUnitTapped", "unitInfoPopup onTapCodex");
			World.RunUntil(() => Host.Program.Show().Contains("FuseFrom1"));
			string screen = Host.Program.Show();
			Assert.Contains("TitleTextSlot:  - Sniper", screen);
			Assert.Contains("nameLabel: Medic", screen);
			Assert.Contains("nameLabel: Tank", screen);
		}

		[Fact]
		public void CodexMenuShowsOnePanelAtATime()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController onTapCodex");
			string screen = Host.Program.Show();
			Assert.Contains("levelLabel: Level 5", screen);
			// Only the profile panel is built at first, so the skills panel is not in the scene.
			Assert.DoesNotContain("SkillsPanel", screen);
			World.Run("CodexMenu onSkillsTapped");
			screen = Host.Program.Show();
			Assert.Contains("Name: Strike", screen);
			Assert.DoesNotContain("ProfilePanel", screen);
		}

		[Fact]
		public void UnitsFilterByRarityAndTheSameRarityTwiceClearsIt()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController onTapCodex", "CodexMenu onUnitsTapped", "UnitsPanel SetRarity2");
			// Rarity 2 keeps only Medic and Tank.
			Assert.Equal(new[] { "Medic", "Tank" }, UnitsShown());
			World.Run("units/gridElement#2 onUnitTapped");
			string screen = Host.Program.Show();
			Assert.Contains("nameLabel: Tank", screen);
			Assert.Contains("Label: Armored", screen);
			// Picking the same rarity again clears the filter, and all 6 units come back.
			World.Run("UnitsPanel SetRarity2");
			Assert.Equal(6, UnitsShown().Length);
		}

		static string[] UnitsShown()
		{
			// Reads the name label from each unit box in the scene.
			return UnityEngine.Object.FindObjectsOfType(typeof(CodexUnitBox)).Cast<CodexUnitBox>().Select(b => b.thumbnail.GetComponentsInChildren<tk2dTextMesh>().First(l => l.name == "nameLabel").text).ToArray();
		}

		[Fact]
		public void RankingsPanelOpensWithNoRowsSinceNothingFillsIt()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController onTapCodex", "CodexMenu onRankingsTapped");
			Assert.True(GameObject.Find("CodexMenu/RankingsPanel") != null);
			// The panel exists, but no Table has been made in it.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Table)));
		}

		[Fact]
		public void SkillTooltipNamesAndDescribesTheSkill()
		{
			World.BootVeteranBase();
			World.Run("HomeBaseController onTapCodex", "CodexMenu onUnitsTapped", "UnitsPanel SetRarity2", "units/gridElement#2 onUnitTapped",
				"UnitsPanel/statPanel/gridElement#3 onSkillTapped");
			string screen = Host.Program.Show();
			// Tapping the third stat row opens the tooltip for the Tank's Armored skill.
			Assert.Contains("TooltipPopup [popup]", screen);
			Assert.Contains("nameLabel: Armored", screen);
			Assert.Contains("label: Reduces damage taken by X.", screen);
		}
	}
}
