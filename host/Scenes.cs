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
			Scene("PlatformSetup", typeof(PlatformSetup));
			Scene("PreloadScreen", typeof(ScreenLoader));
			Scene("BootLoader", typeof(Startup));
			Scene("ResetScreen", typeof(ResetController));
			Scene("LostConnection", typeof(LostConnectionController));
			Scene("Base", typeof(HomeBaseController));
			Scene("Map", typeof(MapController));
			Scene("Combat", typeof(CombatController));
			Scene("Guild", typeof(GuildController));
			Scene("Transition", typeof(TransitionController));
			Scene("DebugScreen", typeof(DebugController));
		}

		static void Scene(string name, params Type[] roots)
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
				foreach (Type t in roots)
				{
					new GameObject(t.Name).AddComponent(t);
				}
			});
		}
	}
}
