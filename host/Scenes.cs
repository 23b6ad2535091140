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
			});
			// The map's markers are clones of a prefab; MapController's camera is the map camera's own.
			Engine.MapField(typeof(MapController), "battleMarkerPrefab", typeof(BattleButton));
			Engine.LeaveEmpty(typeof(MapController), "camera");
			Scene("Map", typeof(MapController), held =>
			{
				MapController c = (MapController)held;
				// The camera, at the zoomed-in depth within the pinch limits.
				c.camera = c.GetComponentsInChildren<MapCameraController>(true)[0].gameObject.AddComponent<Camera>();
				c.camera.transform.position = new Vector3(0, 0, -1250f);
				// The world map holds the 44 regions r1..r44 that InitializeRegions colours, each a mesh.
				c.mapObject.name = "world_map";
				c.mapObject.transform.parent = c.map;
				for (int id = 1; id <= 44; id++)
				{
					GameObject region = new GameObject("r" + id);
					region.AddComponent<MeshRenderer>();
					region.transform.parent = c.mapObject.transform;
				}
				c.dangerMaterial = new Material { name = "danger" };
				c.safeMaterial = new Material { name = "safe" };
				// The info panel's three skill icons and the more-info button that onFingerTap knows by its name.
				Held(c.mapInfoPanel, "skillIcons", new[] { Child<tk2dSprite>(c.mapInfoPanel, "skillIcon1"), Child<tk2dSprite>(c.mapInfoPanel, "skillIcon2"), Child<tk2dSprite>(c.mapInfoPanel, "skillIcon3") });
				c.mapInfoPanel.transform.Find("moreInfoButton").name = "MoreInfo";
				// The scan button.
				Child<MapScanner>(c, "MapScanner");
				// Each raid's mesh holds the Nodes its battle markers sit on.
				foreach (ServiceRaidData raid in Managers.Raid.CurrentRaids)
				{
					Transform mesh = ((GameObject)Resources.Load("Map/" + raid.MeshName)).transform;
					if (mesh.Find("Nodes") == null)
					{
						new GameObject("Nodes").transform.parent = mesh;
					}
				}
			});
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

		/// <summary>A serialized field the scene set, private ones included.</summary>
		static void Held(Component owner, string field, object value)
		{
			owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
		}

		/// <summary>A scene object that no field names: a new child of the root holding the component.</summary>
		static T Child<T>(Component root, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = root.transform;
			return child.AddComponent<T>();
		}

		static void Building(HelicarrierButton button, int id, string name)
		{
			button.id = id;
			button.name = name;
		}
	}
}
