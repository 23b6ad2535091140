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
			// The base screen's controller is the one of the Base scene; other screens' prefabs name none.
			Engine.FoundAboveOnly(typeof(HomeBaseController));
			// The tutorial's arrow points at nothing until a step names its target.
			Engine.LeaveEmpty(typeof(TutorialArrowPrompt), "Origin");
			Engine.MapField(typeof(HomeBaseController), "CodexMenu", typeof(CodexPopupMenu));
			// The grids' element prefabs, as the code that fills each grid reads its elements.
			Engine.MapField(typeof(UnitGrid), "gridElement", typeof(UnitBox));
			Engine.MapField(typeof(SquadGrid), "gridElement", typeof(SquadBox));
			Engine.MapField(typeof(EquipmentGrid), "gridElement", typeof(EquipmentBox));
			Engine.MapField(typeof(FusionGrid), "gridElement", typeof(FusionUnitBox));
			Engine.MapField(typeof(UnitStatPanel), "gridElement", typeof(StatValue));
			Engine.MapField(typeof(HeliUpgradeList), "gridElement", typeof(HeliUpgradeBox));
			// The squad bay's filters work on its reserves grid, set by the Base scene below.
			Engine.LeaveEmpty(typeof(RarityFilter), "unitGrid");
			Engine.LeaveEmpty(typeof(FilterSettingPanel), "unitGrid");
			Engine.LeaveEmpty(typeof(GeneralFilterPopup), "unitGrid");
			// Nothing opens the unit picker of a fusion slot.
			Engine.LeaveEmpty(typeof(FusionSlot), "selectUnitPopup");
			// The store's tiles and the box's units; a tile buys through the store's one controller.
			Engine.MapField(typeof(StoreGrid), "gridElement", typeof(StoreGridBox));
			Engine.MapField(typeof(GachaGrid), "gridElement", typeof(GachaGridBox));
			Engine.LeaveEmpty(typeof(StoreGridBox), "storeController");
			Engine.LeaveEmpty(typeof(NewEventPopup), "storeController");
			// A crate (not its effect) opens with its animation, whose clip's events light the effect, then show the unit won.
			Engine.Prefab("crate/", crate =>
			{
				if (!crate.name.StartsWith("crate_fx"))
					crate.AddComponent<Animation>().clip.events = new[] { new AnimationEvent { functionName = "PlayVFX" }, new AnimationEvent { functionName = "DisplayUnit" } };
			});
			// The objectives' rows; the infopedia's three lists, its fusion tree's slots, and its detail panels that hold no
			// list; the codex's skills; the level indicators' boxes are drawn.
			Engine.MapField(typeof(AchievementList), "gridElement", typeof(AchievementBox));
			Engine.MapField(typeof(SwipeGrid), "CardsPanel/Grid/gridElement", typeof(InfopediaElement));
			Engine.MapField(typeof(SwipeGrid), "EquipPanel/Grid/gridElement", typeof(InfopediaElement));
			Engine.MapField(typeof(SwipeGrid), "SkillPanel/Grid/gridElement", typeof(InfoSkillElement));
			Engine.ArraySize(typeof(CardInfoPanel), "FuseFrom", 3);
			Engine.ArraySize(typeof(CardInfoPanel), "FuseInto", 3);
			Engine.ArraySize(typeof(CardInfoPanel), "FuseLoading", 2);
			Engine.LeaveEmpty(typeof(UnitInfopediaPanel), "Grid");
			Engine.LeaveEmpty(typeof(CardInfoPanel), "Grid");
			Engine.MapField(typeof(SkillsGrid), "gridElement", typeof(SkillElement));
			Engine.MapField(typeof(LevelIndicator), "boxTemplate", typeof(MeshRenderer));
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
				CodexPopupMenu codex = (CodexPopupMenu)c.CodexMenu;
				codex.UnitsPanel.portraitTransform.gameObject.AddComponent<DragRotation>();
				// The codex shows one panel at a time (the scene held them hidden); its units and the new event popup's
				// events are rows of their own kind.
				foreach (GameObject panel in new[] { codex.ProfilePanel.gameObject, codex.UnitsPanel.gameObject, codex.SkillsPanel.gameObject, codex.RankingsPanel })
					panel.SetActive(false);
				Element<CodexUnitBox>(codex.UnitsPanel.units);
				Element<EventBox>(c.newEventPopup.eventGrid);
				// The second carrier's explosion, and the objective popup that listens for completions on the base.
				c.secondHeli.AddComponent<Animation>();
				new GameObject("achievementCompletePopup").AddComponent<AchievementCompletePopup>();
				// The squad bay: its squad boxes are buttons; a unit is dragged onto a squad slot, back to the reserves
				// or into the crusher; the repair panel in use is the repair-energy one.
				SquadPopup squads = c.squadPopup;
				squads.currentSquadBox.gameObject.AddComponent<tk2dButton>();
				squads.squadGrid.gridElement.gameObject.AddComponent<tk2dButton>();
				squads.gameObject.AddComponent<UnitDragController>();
				Target(squads.unitGrid.gridElement.gameObject, squads.unitGrid.gridElement.gameObject, "onAddUnit");
				Target(squads.reservesPanel, squads.gameObject, "onRemoveUnit");
				Target(squads.transform.Find("scrapCrusherTop").gameObject, squads.gameObject, "onScrapUnit");
				SquadRepairPanel repair = squads.repairEnergyPanel.AddComponent<SquadRepairPanel>();
				squads.reservesPanel.transform.SetParent(squads.transform.Find("Inventory"), false);
				squads.reservesGrid.transform.SetParent(squads.reservesPanel.transform, false);
				// The filter panel: a rarity filter and a skill filter (a grid of skill icons) over the reserves.
				squads.filterPanel.AddComponent<RarityFilter>().unitGrid = squads.reservesGrid;
				FilterSettingPanel skills = squads.filterPanel.AddComponent<FilterSettingPanel>();
				Field(skills, "unitGrid", squads.reservesGrid);
				Field(skills, "filterType", FilterSetting.Type.Skill);
				Element<FilterOptionBox>(skills.transform.Find("iconGrid").GetComponent<PagedGrid>());
				squads.filterPanel.AddComponent<GeneralFilterPopup>().settingPanels = new[] { skills };
				// The commander's popup is a popup of its own, not the squad bay.
				GameObject commander = new GameObject("commanderPopup");
				commander.transform.SetParent(squads.transform, false);
				squads.commanderPopup = commander.AddComponent<Popup>();
				// The Armory's recipe slots (as many as the largest recipe's units and items, and one more).
				c.fusionPopup.slots = new FusionSlot[4];
				for (int i = 0; i < c.fusionPopup.slots.Length; i++)
				{
					GameObject slot = new GameObject("slot" + (i + 1));
					slot.transform.SetParent(c.fusionPopup.transform, false);
					c.fusionPopup.slots[i] = slot.AddComponent<FusionSlot>();
				}
				// The unit popup's next-level gains are stat rows.
				Element<StatValue>(c.unitInfoPopup.transform.Find("skillsGrid").GetComponent<PagedGrid>());
				// The research, unit, squad and fusion popups' widgets hold the labels shown with them, so that hiding a widget hides them.
				HeliUpgradeInfoPopup research = c.upgradeInfoPopup;
				Into(research.upgradeWidget, research.upgradeTimeLabel, research.upgradeCostLabel, research.playerLevelReq, research.ratingReq);
				Into(research.rushWidget, research.timerProgress, research.rushCostLabel);
				Into(c.unitInfoPopup.speedUpPanel, c.unitInfoPopup.upgradeProgressBar, c.unitInfoPopup.rushCostLabel, c.unitInfoPopup.rushCostIcon);
				Into(squads.rushWidget, squads.rushCostLabel, squads.rushCostIcon);
				Into(repair.rushButton, repair.rushCostLabel, repair.rushCostIcon);
				Into(c.fusionPopup.fusionProgressPanel, c.fusionPopup.fusionProgressBar, c.fusionPopup.rushCostLabel);
				// Drawn things: the codex buttons (the level indicators' boxes are drawn wherever they are, above).
				c.unitInfoPopup.transform.Find("codexButton").gameObject.AddComponent<MeshRenderer>();
				c.fusionPopup.codexButton.gameObject.AddComponent<MeshRenderer>();
				// The store's controller lives on the base screen, awake from the start; the store's banner sits in its popup,
				// and a ribbon holds its label, so that hiding the ribbon hides what the label last said.
				StoreController store = c.storePopup._controller;
				StoreGridBox tile = (StoreGridBox)c.storePopup.storeGrid.gridElement;
				Into(c.gameObject, store);
				Into(c.storePopup.gameObject, store.storeBanner);
				Into(store.storeBanner.timeLeftRibbon.gameObject, store.storeBanner.timeLeftLabel);
				Into(store.storeBanner.discountRibbon.gameObject, store.storeBanner.discountLabel);
				Into(tile.timeLeftRibbon.gameObject, tile.timeLeftLabel);
				Into(tile.discountRibbon.gameObject, tile.discountLabel);
				tile.storeController = store;
				c.newEventPopup.storeController = store;
				// The new unit's crate falls its 600 in half a second, as long as it then waits to open.
				Field(store.newUnitsPopup, "DropSpeed", 1200f);
				// The buy-again panel holds its button, so that a reveal with nothing to buy again hides the button.
				Into(store.newUnitsPopup.buyAgainPanel, store.newUnitsPopup.buyAgainButton, store.newUnitsPopup.buyAgainIcon, store.newUnitsPopup.buyAgainCost);
				// The research popup's category tabs (ids 1 to 3: base, equipment, fusion), and the notice that slides
				// in over the base.
				c.heliPopup.categoryButtons = new[] { Child<ResearchCategoryBox>(c.heliPopup, "heliCategory"),
					Child<ResearchCategoryBox>(c.heliPopup, "equipmentCategory"), Child<ResearchCategoryBox>(c.heliPopup, "fusionCategory") };
				for (int i = 0; i < c.heliPopup.categoryButtons.Length; i++)
					c.heliPopup.categoryButtons[i].categoryID = i + 1;
				new GameObject("NotificationPopup").AddComponent<TK2DNotificationPopup>();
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
				Field(c.mapInfoPanel, "skillIcons", new[] { Child<tk2dSprite>(c.mapInfoPanel, "skillIcon1"), Child<tk2dSprite>(c.mapInfoPanel, "skillIcon2"), Child<tk2dSprite>(c.mapInfoPanel, "skillIcon3") });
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
			Scene("Combat", typeof(CombatController), null, built =>
			{
				CombatController c = (CombatController)built;
				// The places the tutorial's prompts point at.
				PromptTarget(c.player.PlayerPanel, "playerPanel");
				PromptTarget(c.battleParent, "combatField");
				PromptTarget(c.player.EnemyPanel, "enemyHealth");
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
				// The unit popup's codex button is art.
				c.infoPopup.transform.Find("codexButton").gameObject.AddComponent<MeshRenderer>();
				// The outcome's rewards count up for a second.
				c.player.OutcomePopup.Rewards.GoldTextSlot.duration = 1;
				c.player.OutcomePopup.Rewards.SPTextSlot.duration = 1;
			});
			// The lists' rows, as the code that fills each list reads them.
			Engine.MapField(typeof(GuildList), "gridElement", typeof(GuildBox));
			Engine.MapField(typeof(MemberList), "gridElement", typeof(MemberBox));
			Engine.MapField(typeof(BonusList), "gridElement", typeof(BonusBox));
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
				// The message OKTapped shows for a name it refuses, after the rule it checks.
				c.createGuildPopup.InvalidMessage = "A guild name has 3 to 16 letters or digits.";
			});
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
				}
				else
				{
					g.SetActive(false);
					Component made = g.AddComponent(root);
					held(made);
					g.SetActive(true);
					built?.Invoke(made);
				}
				// Each info panel's equipment slot holds the equipment's name and picture, so that hiding the slot hides them.
				foreach (GameObject top in Engine.RootObjects)
					foreach (GenericInfoPanel panel in top.GetComponentsInChildren<GenericInfoPanel>(true))
						Into(panel.equipmentSlot, panel.equipmentName, panel.equipmentImage);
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

		/// <summary>A scene object that no field names: a new child of the root holding the component.</summary>
		static T Child<T>(Component root, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = root.transform;
			return child.AddComponent<T>();
		}

		/// <summary>
		/// A drop target on the object: a unit thumbnail dropped there sends the message to the target.
		/// </summary>
		static void Target(GameObject obj, GameObject target, string message)
		{
			DragTarget drop = obj.AddComponent<DragTarget>();
			UnityEngine.Object.DestroyImmediate(drop.target);
			drop.target = target;
			drop.message = message;
		}

		/// <summary>
		/// A serialized field as the scene set it, a private one too.
		/// </summary>
		static void Field(Component owner, string name, object value)
		{
			owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
		}

		/// <summary>
		/// The grid's element prefab where the grid's type alone does not tell it.
		/// </summary>
		static void Element<T>(PagedGrid grid) where T : GridElement
		{
			UnityEngine.Object.DestroyImmediate(grid.gridElement.gameObject);
			GameObject element = new GameObject("gridElement");
			element.transform.SetParent(grid.transform, false);
			grid.gridElement = element.AddComponent<T>();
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
			Field(component, field, value);
			return component;
		}

		/// <summary>A scene object the tutorial's steps name by id.</summary>
		static void PromptTarget(Component holder, string id)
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
