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
			Scene("Combat", typeof(CombatController), null, built =>
			{
				CombatController c = (CombatController)built;
				// The lane slots a card is dragged onto, shown while a card is dragged (or in the tutorial).
				c.player.fieldSlots.SetActive(false);
				for (int i = 0; i < 8; i++)
				{
					FieldSlot(c, i);
				}
				// Dragging a card from the hand shows the slots; the blank object the field filling gave is not used.
				UnitDragController drag = c.gameObject.AddComponent<UnitDragController>();
				UnityEngine.Object.Destroy(drag.dragTargetObject);
				drag.dragTargetObject = c.player.fieldSlots;
				// The lane from a tapped unit to its target is drawn with a material.
				c.targetPointer.laneMaterial = new Material();
				// The unit popup: the base's controller is not in this scene; its level boxes and codex button are art.
				UnityEngine.Object.DestroyImmediate(c.infoPopup.controller.gameObject);
				c.infoPopup.controller = null;
				foreach (LevelIndicator levels in c.infoPopup.GetComponentsInChildren<LevelIndicator>(true))
				{
					levels.boxTemplate.AddComponent<MeshRenderer>();
				}
				c.infoPopup.transform.Find("codexButton").gameObject.AddComponent<MeshRenderer>();
				// The outcome's rewards count up for a second.
				c.player.OutcomePopup.Rewards.GoldTextSlot.duration = 1;
				c.player.OutcomePopup.Rewards.SPTextSlot.duration = 1;
			});
			Scene("Guild", typeof(GuildController));
			Scene("Transition", typeof(TransitionController));
			Scene("DebugScreen", typeof(DebugController));
		}

		/// <summary>
		/// A scene of one root component. What the scene held in its fields (ids, names) is set by held before the
		/// scene's objects wake, as scene data is, or by built right after they wake where no object reads it while
		/// waking: then each popup's labels wake as they are made, before the popup hides itself.
		/// </summary>
		static void Scene(string name, Type root, Action<Component> held = null, Action<Component> built = null)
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
					Component c = g.AddComponent(root);
					built?.Invoke(c);
					return;
				}
				g.SetActive(false);
				held(g.AddComponent(root));
				g.SetActive(true);
			});
		}

		/// <summary>
		/// A lane slot of the player's field, by its field order; it tells the controller's slot selection where the card is.
		/// </summary>
		static void FieldSlot(CombatController c, int fieldOrder)
		{
			GameObject slot = new GameObject("slot" + fieldOrder);
			slot.transform.parent = c.player.fieldSlots.transform;
			slot.AddComponent<BoxCollider>();
			CombatFieldTarget target = slot.AddComponent<CombatFieldTarget>();
			// The controller, not the blank object the field filling gave.
			UnityEngine.Object.Destroy(target.target);
			target.fieldOrder = fieldOrder;
			target.target = c.gameObject;
		}

		static void Building(HelicarrierButton button, int id, string name)
		{
			button.id = id;
			button.name = name;
		}
	}
}
