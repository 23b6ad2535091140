using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tyrant.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial, the guides after it and the story dialogs, driven as the host drives them.</summary>
	public class TutorialTests
	{
		static string Dialog => Managers.ScreenMgr.DialogPopup.isOpen() ? Managers.ScreenMgr.DialogPopup.allyText.text : "";

		/// <summary>Taps the dialog and waits for its next line, or for it to close.</summary>
		static void TapDialog()
		{
			string before = Dialog;
			World.Run("DialogPopup onTapped");
			World.RunUntil(() => Dialog != before);
		}

		/// <summary>Taps an open dialog on to its next line, as the player reads it; true once the condition holds.</summary>
		static bool ReadLines(System.Func<bool> condition)
		{
			if (condition())
			{
				return true;
			}
			if (Managers.ScreenMgr.DialogPopup.isOpen())
			{
				Managers.ScreenMgr.DialogPopup.onTapped();
			}
			return false;
		}

		static bool Locked(string button) => !GameObject.Find(button).GetComponent<tk2dButton>().enabled;

		static int ServerFlag => (int)World.Server.State.Users[int.Parse(PlayerPrefs.GetString("user_id"))].Data["flags"]["tutorial"];

		[Fact]
		public void FirstLaunchTutorialRunsToItsEnd()
		{
			World.BootIntoFirstBattle();
			World.RunUntil(() => Dialog.StartsWith("Welcome, Commander."));
			Assert.Contains("Highlight", Host.Program.Show());
			TapDialog();
			TapDialog();
			Assert.Equal("Drag a card from your hand onto the battlefield.", Dialog);
			Assert.True(GameObject.Find("DragPrompt(Clone)").activeSelf);
			Assert.True(Locked("MessagePopup/OKButton"));
			// The battle is played to its end, its lines read as they come; the first card is praised.
			string[] cards = { "Card 101", "Card 102", "Card 103" };
			for (int i = 0; i < cards.Length; i++)
			{
				World.RunUntil(() => ReadLines(() => GameObject.Find("HandPanel") != null && GameObject.Find(cards[i]) != null));
				World.Run("drag \"" + cards[i] + "\" slot" + i);
				if (i == 0)
				{
					World.RunUntil(() => Dialog.StartsWith("Well done."));
				}
			}
			World.RunUntil(() => ReadLines(() => GameObject.Find("OutcomePopup") != null));
			World.RunUntil(() => ServerFlag == 1);
			Assert.Contains("TitleTextSlot: Victory!", Host.Program.Show());
			GameServer.User user = World.Server.State.Users[int.Parse(PlayerPrefs.GetString("user_id"))];
			Assert.Equal(1, (int)user.Campaigns[0]["progress"]);
			Assert.Equal(1100, (int)user.Data["money"]);
			// The scrap button goes to the base as the outcome's OK does.
			World.Run("OutcomePopup SPButtonTapped");
			World.RunUntil(() => Dialog.StartsWith("Victory!"));
			TapDialog();
			Assert.StartsWith("The Generator makes credits", Dialog);
			Assert.Equal("heli.1", Managers.Tutorial.getArrowTarget().ElementID);
			Assert.False(((HomeBaseController)Object.FindObjectOfType(typeof(HomeBaseController))).squadPoint.isEnabled());
			// An hour of the generator's work.
			Managers.Player.taskData.LastCollectTime -= 3600;
			TapDialog();
			bool collected = false;
			Messenger.AddListener("UPGRADES_UPDATED", () => collected = true);
			World.Run("tap bankPoint");
			Assert.StartsWith("Credits pay", Dialog);
			// The collection's reply: the base again, or a message to close first.
			World.RunUntil(() => collected || Managers.ScreenMgr.IsPopupOpen);
			if (Managers.ScreenMgr.IsPopupOpen)
			{
				World.Run("ScreenMgr/MessagePopup CloseButtonTapped");
			}
			TapDialog();
			Assert.Equal("heli.2", Managers.Tutorial.getArrowTarget().ElementID);
			TapDialog();
			World.Run("tap squadPoint");
			Assert.StartsWith("Up to eight units", Dialog);
			World.Run("squadPopup CloseButtonTapped");
			Assert.StartsWith("Your next missions are on the map.", Dialog);
			World.Run("HomeBaseController onTapMap");
			World.RunUntil(() => Engine.LoadedLevel == "Map" && Managers.Player.TutorialSetting == -1);
			Assert.True(Managers.Tutorial.Disabled);
			Assert.False(Locked("MessagePopup/OKButton"));
		}

		[Fact]
		public void TappingTheDialogShowsTheNextLineAndOkConfirmsTheStep()
		{
			World.BootIntoFirstBattle();
			World.RunUntil(() => Dialog.StartsWith("Welcome, Commander."));
			TapDialog();
			Assert.Equal("Bring the enemy commander's health to zero to win.", Dialog);
			World.Run("MessagePopup OKTapped");
			Assert.Equal("Drag a card from your hand onto the battlefield.", Dialog);
		}

		[Fact]
		public void SkippingAsksFirstAndYesEndsTheTutorial()
		{
			World.BootIntoFirstBattle();
			World.RunUntil(() => Dialog.StartsWith("Welcome, Commander."));
			World.Run("MessagePopup SkipTutorialTapped", "ConfirmDisable(Clone) NoTapped");
			Assert.StartsWith("Welcome, Commander.", Dialog);
			Assert.Null(GameObject.Find("ConfirmDisable(Clone)"));
			Assert.Equal(0, ServerFlag);
			World.Run("MessagePopup SkipTutorialTapped", "ConfirmDisable(Clone) YesTapped");
			World.RunUntil(() => ServerFlag == -1 && Managers.Tutorial.Disabled);
			Assert.Equal("", Dialog);
			Assert.False(Locked("MessagePopup/OKButton"));
			// Skipped on its first line, the battle no longer waits for that line: the card played, the turns go on.
			World.RunUntil(() => GameObject.Find("HandPanel") != null && GameObject.Find("Card 101") != null);
			World.Run("drag \"Card 101\" slot0");
			World.RunUntilShown("TurnLabel: 3");
		}

		[Fact]
		public void BackButtonInTheTutorialBattleQuitsAndEndsTheTutorial()
		{
			World.BootIntoFirstBattle();
			World.RunUntil(() => Dialog.StartsWith("Welcome, Commander."));
			Host.Program.Run("back");
			Assert.True(Engine.QuitRequested);
			World.RunUntil(() => ServerFlag == -1);
		}

		[Fact]
		public void GuidesShowOnceAfterTheTutorialWithoutLocking()
		{
			World.BootVeteranBase();
			// The map's intro is read and closed first; the guide still opens at its first line.
			World.Run("HomeBaseController onTapMap");
			World.RunUntil(() => Dialog == "The jungle hides their snipers.");
			TapDialog();
			TapDialog();
			object items = Managers.Store.StoreItems;
			World.Run("MapController onTapReturn");
			World.RunUntil(() => Engine.LoadedLevel == "Base" && Managers.ScreenMgr.CurrentScreen == TScreen.Base && Managers.Store.StoreItems != items);
			// The store's guide: its first line needs no confirming and points at an item the store no longer sells; the
			// store still fills.
			Guide guide = ((List<Guide>)typeof(TutorialManager).GetField("_guides", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Managers.Tutorial)).Find(g => g.ID == 2);
			guide.Steps[0].MessageConfirmRequired = false;
			guide.Steps[0].Arrows.Add(new TutorialArrow { ID = "storeItem.8" });
			World.Run("HomeBaseController onTapStore");
			World.RunUntilShown("titleLabel: Gunship");
			Assert.Equal("The Quartermaster sells units for credits and war bonds.", Dialog);
			Assert.False(Locked("MessagePopup/OKButton"));
			TapDialog();
			Assert.Equal("A bigger Factory unlocks better units.", Dialog);
			TapDialog();
			Assert.Equal(1, PlayerPrefs.GetInt("guide.2"));
			World.Run("storePopup CloseButtonTapped", "HomeBaseController onTapStore");
			Assert.Equal("", Dialog);
		}

		[Fact]
		public void StoryDialogPlaysMusicBlowsUpTheSecondCarrierAndGoesToTheMap()
		{
			string output = DebugTests.Logged(() => World.BootInto("Base", "5000004", "officer", "skipReview"));
			Assert.Contains("music: boss", output);
			Assert.Equal("Commander, enemy ships on the radar!", Dialog);
			Assert.NotNull(GameObject.Find("secondHeliLocation/secondHeli(Clone)"));
			TapDialog();
			World.RunUntil(() => PlayerPrefs.GetInt("helicarrier_destroyed") == 1);
			Assert.Equal("They are firing on the second carrier!", Dialog);
			TapDialog();
			World.RunUntil(() => Engine.LoadedLevel == "Map");
		}
	}
}
