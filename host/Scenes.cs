using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes the game loads, each as the list of root components it held; serialized-field filling builds the rest.
	/// </summary>
	public static class Scenes
	{
		public static void Register()
		{
			// The tutorial's arrow points at nothing until a step names its target.
			Engine.LeaveEmpty(typeof(TutorialArrowPrompt), "Origin");
			Scene("PlatformSetup", typeof(PlatformSetup));
			Scene("PreloadScreen", typeof(ScreenLoader));
			Scene("BootLoader", typeof(Startup));
			Scene("ResetScreen", typeof(ResetController));
			Scene("LostConnection", typeof(LostConnectionController));
			Scene("Base", typeof(HomeBaseController), held =>
			{
				HomeBaseController c = (HomeBaseController)held;
				// The buildings, as loadHeliBuildings names them; the guild's building is always locked.
				Building(c.bankPoint, HelicarrierButton.HELI_GENERATOR, "Generator");
				Building(c.squadPoint, HelicarrierButton.HELI_SQUADS, "Squad Bay");
				Building(c.engineeringPoint, HelicarrierButton.HELI_RESEARCH, "Research Lab");
				Building(c.storePoint, HelicarrierButton.HELI_ARMORY, "Armory");
				Building(c.guildPoint, HelicarrierButton.HELI_GUILD, "Guild");
				Building(c.commandPoint, HelicarrierButton.HELI_COMMAND, "Command Room");
				c.heliCamera.gameObject.AddComponent<CameraDrag>();
			});
			Scene("Map", typeof(MapController));
			Scene("Combat", typeof(CombatController));
			// The lists' rows, as the code that fills each list reads them.
			Engine.MapField(typeof(GuildList), "gridElement", typeof(GuildBox));
			Engine.MapField(typeof(MemberList), "gridElement", typeof(MemberBox));
			Engine.MapField(typeof(BonusList), "gridElement", typeof(BonusBox));
			Engine.MapField(typeof(UnitGrid), "gridElement", typeof(UnitBox));
			Engine.MapField(typeof(BattleReportsList), "gridElement", typeof(BattleReportBox));
			// The recruit panel shows the guild screen's recruits list.
			Engine.LeaveEmpty(typeof(RecruitPanel), "recruitsList");
			Scene("Guild", typeof(GuildController), held =>
			{
				GuildController c = (GuildController)held;
				// The frames onMyGuildUpdated switches between hold the parts of each side.
				Into(c.inGuildFrame, c.guildNameLabel, c.rankLabel, c.ratingLabel, c.membersLabel, c.onlineMembersBar, c.activeMembersBar,
					c.totalMembersBar, c.messageLabel, c.memberList, c.editSettingsButton, (Component)typeof(GuildController)
					.GetField("perksLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c));
				Into(c.noGuildFrame, c.recruitingGuildsList, c.inviteGuildsList);
				// The tabs setTab names, each with the panel it shows; chat and recruits are panels of their own.
				Tab(c, "noGuildInfo", c.recruitingGuildsList.gameObject);
				Tab(c, "noGuildInvites", c.inviteGuildsList.gameObject);
				Tab(c, "topGuildList", c.topGuildsList.gameObject);
				Tab(c, "myGuildInfo", c.memberList.gameObject);
				Tab(c, "chat", Panel<ChatPanel>(c.inGuildFrame, "chatPanel", "room_id", "guild").gameObject);
				RecruitPanel recruits = Panel<RecruitPanel>(c.inGuildFrame, "recruitsPanel", "recruitsList", c.recruitsList);
				c.recruitsList.transform.parent = recruits.transform;
				Tab(c, "recruitsPanel", recruits.gameObject);
				// The member popup's unit rows have no Base screen here to open a unit with (onUnitTapped checks for none).
				UnitBox unitRow = (UnitBox)c.memberPopup.deckGrid.gridElement;
				UnityEngine.Object.DestroyImmediate(unitRow.baseController.gameObject);
				unitRow.baseController = null;
				// The message OKTapped shows for a name it refuses, after the rule it checks.
				c.createGuildPopup.InvalidMessage = "A guild name has 3 to 16 letters or digits.";
			});
			Scene("Transition", typeof(TransitionController));
			Scene("DebugScreen", typeof(DebugController));
		}

		/// <summary>
		/// A scene of one root component. What the scene held in its fields (ids, names) is set by held before the
		/// scene's objects wake, as scene data is.
		/// </summary>
		static void Scene(string name, Type root, Action<Component> held = null)
		{
			Engine.RegisterScene(name, () =>
			{
				if (GameObject.Find("Kongregate") == null)
				{
					// The portal SDK's object, kept across scenes as the SDK keeps it.
					GameObject kong = new GameObject("Kongregate");
					kong.AddComponent<KongGameObject>();
					UnityEngine.Object.DontDestroyOnLoad(kong);
				}
				GameObject g = new GameObject(root.Name);
				if (held == null)
				{
					g.AddComponent(root);
					return;
				}
				g.SetActive(false);
				held(g.AddComponent(root));
				g.SetActive(true);
			});
		}

		static void Into(GameObject frame, params Component[] parts)
		{
			foreach (Component part in parts)
			{
				part.transform.parent = frame.transform;
			}
		}

		static void Tab(GuildController controller, string id, GameObject panel)
		{
			TabButton tab = new GameObject(id).AddComponent<TabButton>();
			tab.transform.parent = controller.transform;
			tab.buttonID = id;
			UnityEngine.Object.DestroyImmediate(tab.tabPanel);
			tab.tabPanel = panel;
			controller.tabs.Add(tab);
		}

		/// <summary>
		/// A panel of the scene under the parent, with one field that the scene set.
		/// </summary>
		static T Panel<T>(GameObject parent, string name, string field, object value) where T : Component
		{
			GameObject panel = new GameObject(name);
			panel.transform.parent = parent.transform;
			T component = panel.AddComponent<T>();
			typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
			return component;
		}

		static void Building(HelicarrierButton button, int id, string name)
		{
			button.id = id;
			button.name = name;
		}
	}
}
