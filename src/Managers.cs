/*
 * Awake fills the _managers list inherited from DorvaDex.AbstractManagers in the order the Create
 * calls run. It publishes most managers through static properties, so other code reaches them as
 * Managers.Data, Managers.Player and so on. It then installs the server service in
 * GameManager.Service. Start hands control to the base class's ForceStartup, so the order of the
 * Create calls below is the order in which the managers are listed for startup.
 */
using UnityEngine;

/// <summary>
/// The boot scene's manager object: creates every manager on a child of its own, so they all
/// survive scene loads with it, connects to the game server and starts them in dependency order.
/// </summary>
[AddComponentMenu("Tyrant/Bootloader/Managers")]
public class Managers : DorvaDex.AbstractManagers
{
	/// <summary>
	/// Assigned only in Awake: they are null until this object's Awake runs, and a second Managers
	/// object would overwrite them.
	/// </summary>
	public static DataManager Data { get; private set; }
	public static AppManager App { get; private set; }
	public static AudioManager Audio { get; private set; }
	public static SpriteManager Sprite { get; private set; }
	public static EffectsManager Effects { get; private set; }
	public static MeshPool meshPool { get; private set; }
	public static ScreenManager ScreenMgr { get; private set; }
	public static AuthenticationManager Authentication { get; private set; }
	public static InitializationManager Initialization { get; private set; }
	public static PlayerManager Player { get; private set; }
	public static UpgradeManager Upgrade { get; private set; }
	public static DeckManager Deck { get; private set; }
	public static CardManager Card { get; private set; }
	public static MissionManager Mission { get; private set; }
	public static TutorialManager Tutorial { get; private set; }
	public static AchievementManager Achievement { get; private set; }
	public static AnalyticsManager Analytics { get; private set; }
	public static ChatManager Chat { get; private set; }
	public static CombatManager Combat { get; private set; }
	public static EntityManager Entity { get; private set; }
	public static EquipmentManager Equipment { get; private set; }
	public static EventTimelineManager Events { get; private set; }
	public static FactionManager Faction { get; private set; }
	public static FusionManager Fusion { get; private set; }
	public static GuildManager Guild { get; private set; }
	public static IAPManager IAP { get; private set; }
	public static InventoryManager Inventory { get; private set; }
	public static RaidManager Raid { get; private set; }
	public static StatsManager Stats { get; private set; }
	public static StoreManager Store { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		// A root object of its own, so keeping it across scene loads keeps nothing else.
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		// Cleared first, so the list holds exactly the managers created below, in that order.
		_managers.Clear();
		Data = Create<DataManager>("Data");
		App = Create<AppManager>("App");
		Audio = Create<AudioManager>("Audio");
		Sprite = Create<SpriteManager>("Sprite");
		Effects = Create<EffectsManager>("Effects");
		meshPool = Create<MeshPool>("MeshPool");
		// AssetBundles is not declared in this class, so it is a member of
		// DorvaDex.AbstractManagers.
		AssetBundles = Create<AssetBundleManager>("AssetBundles");
		ScreenMgr = Create<ScreenManager>("ScreenMgr");
		Authentication = Create<AuthenticationManager>("Authentication");
		Initialization = Create<InitializationManager>("Initialization");
		Player = Create<PlayerManager>("Player");
		Upgrade = Create<UpgradeManager>("Upgrade");
		Deck = Create<DeckManager>("Deck");
		Card = Create<CardManager>("Card");
		Mission = Create<MissionManager>("Mission");
		Tutorial = Create<TutorialManager>("Tutorial");
		Achievement = Create<AchievementManager>("Achievement");
		Analytics = Create<AnalyticsManager>("Analytics");
		Chat = Create<ChatManager>("Chat");
		Combat = Create<CombatManager>("Combat");
		Entity = Create<EntityManager>("Entity");
		Equipment = Create<EquipmentManager>("Equipment");
		Events = Create<EventTimelineManager>("Events");
		Faction = Create<FactionManager>("Faction");
		Fusion = Create<FusionManager>("Fusion");
		Guild = Create<GuildManager>("Guild");
		IAP = Create<IAPManager>("IAP");
		Inventory = Create<InventoryManager>("Inventory");
		Raid = Create<RaidManager>("Raid");
		Stats = Create<StatsManager>("Stats");
		Store = Create<StoreManager>("Store");
		// Experiment, Reward and Cinematic get no static property; they are still added to
		// _managers, but other code cannot reach them through Managers.
		Create<ExperimentManager>("Experiment");
		Create<RewardManager>("Reward");
		Create<CinematicManager>("Cinematic");

		// Built only after every manager exists, from the values stored in PlayerPrefs under
		// user_id and password at this moment.
		GameManager.Service = new TyrantMobileService(AppInfo.ZaldatraServerUrl, PlayerPrefs.GetString("user_id"), PlayerPrefs.GetString("password"));
	}

	private void Start()
	{
		// Start runs after the Awake of every object in the scene, so all managers exist and
		// GameManager.Service is set before ForceStartup runs.
		ForceStartup();
	}

	/// <summary>
	/// Adds the manager on a new child object and puts it next in the start order.
	/// </summary>
	private T Create<T>(string name) where T : GameManager
	{
		// The new child is active, so AddComponent runs the manager's Awake at once, before it
		// joins _managers and before its static property is assigned. A manager's Awake therefore
		// cannot use Managers.X for itself or for any manager created after it.
		GameObject child = new GameObject(name);
		child.transform.parent = transform;
		T manager = child.AddComponent<T>();
		_managers.Add(manager);
		return manager;
	}
}
