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
			Engine.MapField(typeof(HomeBaseController), "CodexMenu", typeof(CodexPopupMenu));
			// The store's tiles and the box's units; a tile buys through the store's one controller.
			Engine.MapField(typeof(StoreGrid), "gridElement", typeof(StoreGridBox));
			Engine.MapField(typeof(GachaGrid), "gridElement", typeof(GachaGridBox));
			Engine.LeaveEmpty(typeof(StoreGridBox), "storeController");
			Scene("PlatformSetup", typeof(PlatformSetup));
			Scene("PreloadScreen", typeof(ScreenLoader));
			Scene("BootLoader", typeof(Startup), held =>
			{
				// The loading screen: the bar that follows the managers' start, and the client's version.
				Child<InitProgressBar>(held, "InitProgressBar");
				Child<tk2dTextMesh>(held, "versionLabel").gameObject.AddComponent<ClientVersionLabel>();
			});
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
				// The HUD's Google Play button and frame-rate label; the flying helicopter rolls when tapped.
				Child<SocialButton>(c, "socialButton");
				Child<tk2dTextMesh>(c, "fpsLabel").gameObject.AddComponent<FPSLabel>();
				c.heliTransform.gameObject.AddComponent<BarrelRoll>();
				// The codex shows the unit's model on a turntable that a drag on it spins.
				((CodexPopupMenu)c.CodexMenu).UnitsPanel.portraitTransform.gameObject.AddComponent<DragRotation>();
				// The store's controller lives on the base screen, awake from the start; the store's banner sits in its popup,
				// and a ribbon holds its label, so that hiding the ribbon hides what the label last said.
				StoreController store = c.storePopup._controller;
				StoreGridBox tile = (StoreGridBox)c.storePopup.storeGrid.gridElement;
				Within(store, c.transform);
				Within(store.storeBanner, c.storePopup.transform);
				Within(store.storeBanner.timeLeftLabel, store.storeBanner.timeLeftRibbon.transform);
				Within(store.storeBanner.discountLabel, store.storeBanner.discountRibbon.transform);
				Within(tile.timeLeftLabel, tile.timeLeftRibbon.transform);
				Within(tile.discountLabel, tile.discountRibbon.transform);
				tile.storeController = store;
				// The new unit's crate falls its 600 in half a second, as long as it then waits to open.
				Serialized(store.newUnitsPopup, "DropSpeed", 1200f);
			});
			Scene("Map", typeof(MapController));
			Scene("Combat", typeof(CombatController));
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

		/// <summary>A scene object that no field names: a new child of the root holding the component.</summary>
		static T Child<T>(Component root, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = root.transform;
			return child.AddComponent<T>();
		}

		/// <summary>
		/// A value the scene held in a field the component keeps to itself.
		/// </summary>
		static void Serialized(Component component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		}

		static void Within(Component part, Transform holder)
		{
			part.transform.parent = holder;
		}

		static void Building(HelicarrierButton button, int id, string name)
		{
			button.id = id;
			button.name = name;
		}
	}
}
