using System;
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
			// The lists' element prefabs and the slots the popups held, as the code that fills them reads them.
			Engine.MapField(typeof(AchievementList), "gridElement", typeof(AchievementBox));
			Engine.MapField(typeof(SwipeGrid), "eventGrid/gridElement", typeof(EventBox));
			Engine.MapField(typeof(SwipeGrid), "CardsPanel/Grid/gridElement", typeof(InfopediaElement));
			Engine.MapField(typeof(SwipeGrid), "EquipPanel/Grid/gridElement", typeof(InfopediaElement));
			Engine.MapField(typeof(SwipeGrid), "SkillPanel/Grid/gridElement", typeof(InfoSkillElement));
			Engine.ArraySize(typeof(CardInfoPanel), "FuseFrom", 3);
			Engine.ArraySize(typeof(CardInfoPanel), "FuseInto", 3);
			Engine.ArraySize(typeof(CardInfoPanel), "FuseLoading", 2);
			Engine.LeaveEmpty(typeof(UnitInfopediaPanel), "Grid");
			Engine.LeaveEmpty(typeof(CardInfoPanel), "Grid");
			Engine.MapField(typeof(LevelIndicator), "boxTemplate", typeof(MeshRenderer));
			Engine.MapField(typeof(HomeBaseController), "CodexMenu", typeof(CodexPopupMenu));
			Engine.MapField(typeof(SwipeGrid), "UnitsPanel/units/gridElement", typeof(CodexUnitBox));
			Engine.MapField(typeof(SkillsGrid), "gridElement", typeof(SkillElement));
			Engine.MapField(typeof(UnitStatPanel), "gridElement", typeof(StatValue));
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
				// The second carrier's explosion, and the objective popup that listens for completions on the base.
				c.secondHeli.AddComponent<Animation>();
				new GameObject("achievementCompletePopup").AddComponent<AchievementCompletePopup>();
				// The codex shows one panel at a time; the scene held them hidden.
				CodexPopupMenu codex = (CodexPopupMenu)c.CodexMenu;
				foreach (GameObject panel in new[] { codex.ProfilePanel.gameObject, codex.UnitsPanel.gameObject, codex.SkillsPanel.gameObject, codex.RankingsPanel })
					panel.SetActive(false);
			});
			Scene("Map", typeof(MapController));
			Scene("Combat", typeof(CombatController), held =>
			{
				// The places the tutorial's prompts point at.
				CombatPlayer p = ((CombatController)held).player;
				Element(p.PlayerPanel, "playerPanel");
				Element(p.fieldSlots.transform, "combatField");
				Element(p.EnemyPanel, "enemyHealth");
			});
			Scene("Guild", typeof(GuildController));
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

		static void Element(Component holder, string id)
		{
			holder.gameObject.AddComponent<TutorialElement>().ElementID = id;
		}

		static void Building(HelicarrierButton button, int id, string name)
		{
			button.id = id;
			button.name = name;
		}
	}
}
