/*
 * Builds and runs the battle map screen. Start attaches a RegionButton to each of the 44 region
 * objects, creates markers for campaigns and raids, colours the regions and picks an initial
 * selection. Rival markers are built and culled in onRivalsUpdated, and the SCREEN_LOADED message
 * starts the intro that focuses the selection. Focusing tweens the map camera onto a marker, then
 * runs any first-time campaign dialog before filling and showing the info panel. Each frame, timed
 * markers near expiry are removed, followed by recolouring and reselection, and onBattleTapped
 * starts a battle for the selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

public class MapController : MonoBehaviour
{
	#region Exposed Members

	//camera/map setup
	public Transform cameraZoomParent;
	public Transform map ;
	public tk2dTextMesh fpsLabel;
	public GameObject pastConnectionTemplate, futureConnectionTemplate;
	public MapInfoPanel mapInfoPanel;

	// This is the main object that contains the entire map.
	public GameObject mapObject;
	
	[SerializeField]
	private MapReticle reticle;

	public MapReticle Reticle {
		get { return reticle; }
	}

	[SerializeField]
	private MapCameraController mapCamera;

	public new Camera camera;
	public BoundConstraint constraint;
	
	public Material darkMaterial;
	public Material dangerMaterial;
	public Material pvpMaterial;
	public Material safeMaterial;
	const float ZOOMED_IN_Z = -1250f, ZOOMED_OUT_Z = -2000f;
	
	//animation vars
	float expirationBuffer = 2f;
	
	[SerializeField]
	private string missionIcon;
	[SerializeField]
	private string pvpIcon;
	[SerializeField]
	private string raidIcon;

	[SerializeField]
	private float infoPanelTransitionDuration = 0.3f;
	[SerializeField]
	private float reticleTransitionDuration = 0.5f;
	[SerializeField]
	private float introDelay = 0.5f;

	#endregion
	
	#region Protected Members
	protected GameObject selectedRegion;

	[SerializeField]
	private GameObject battleMarkerPrefab;

	private BattleData currentMarker;

	//regions
	private const int NUM_REGIONS = 44;
	/// <summary>
	/// Keyed by battle_id, so AddBattleData keeps one BattleData per battle.
	/// </summary>
	private Hashtable markerHash;
	/// <summary>
	/// Markers kept in location_id order; isLocationUsed scans this list.
	/// </summary>
	private List<BattleData> markerList;
	/// <summary>
	/// The buttons that selection, expiry, recolouring and left/right stepping work on; expired
	/// buttons and dropped rival buttons are taken out of it.
	/// </summary>
	private List<BattleButton> battleButtons;
	private List<RegionButton> regionButtons;
	private BattleButton _selectedButton;
	private BattleButton selectedButton
	{
		get { return _selectedButton; }
		set { _selectedButton = value; }
	}
	
	/// <summary>
	/// True while a camera tween from MoveCamera runs; MapIntro waits on it.
	/// </summary>
	private bool isCameraMoving;
	// Set when the map opens for a rival: the first rival marker to arrive is selected.
	private bool _selectRival;

	#endregion
	
	#region Lifecycle methods
	/// <summary>
	/// The reticle and info panel start hidden; MapIntro reactivates the reticle.
	/// </summary>
	protected virtual void OnEnable ()
	{
		Messenger<APIResponse>.AddListener("HUNTING_RIVALS_UPDATED", onRivalsUpdated);

		Messenger.AddListener("SCREEN_LOADED", BeginMapIntro);

		FingerGestures.OnFingerTap += onFingerTap;

		Reticle.gameObject.SetActive(false);
		mapInfoPanel.gameObject.SetActive(false);
	}

	protected virtual void OnDisable ()
	{
		Messenger<APIResponse>.RemoveListener("HUNTING_RIVALS_UPDATED", onRivalsUpdated);
		Messenger.RemoveListener("SCREEN_LOADED", BeginMapIntro);

		FingerGestures.OnFingerTap -= onFingerTap;
	}
	 
	#endregion

	/// <summary>
	/// The lists must exist before anything is built, and regions must be built before buttons,
	/// because getRegion reads the RegionButton that InitializeRegions adds. Screen params choose
	/// the selection. pvp takes the first hunting marker, which may not exist yet, so _selectRival
	/// hands the choice to onRivalsUpdated. mission_id is matched against battle_id and campaign_id
	/// against campaign_id; otherwise FindInitialSelectedButton decides.
	/// </summary>
	void Start()
	{			
		markerHash = new Hashtable();
		markerList = new List<BattleData>();
		battleButtons = new List<BattleButton>();
		regionButtons = new List<RegionButton>();
		
		InitializeRegions();
		CreateBattleButtons();
		
		updateRegionColors();

		createRaidMarkers();

		if (Managers.ScreenMgr.ScreenParams.ContainsKey("pvp"))
		{
			selectedButton = FindMapMarker(TCombatType.Hunting);
			_selectRival = true;
		}
		else if (Managers.ScreenMgr.ScreenParams.ContainsKey("mission_id"))
		{
			selectedButton = FindMapMarker(TCombatType.Mission, Managers.ScreenMgr.ScreenParams["mission_id"]);
		}
		else if (Managers.ScreenMgr.ScreenParams.ContainsKey("campaign_id"))
		{
			selectedButton = FindMapMarker(TCombatType.Mission, Managers.ScreenMgr.ScreenParams["campaign_id"], true);
		}
		else
		{
			selectedButton = FindInitialSelectedButton();
		}

		Managers.Tutorial.SendEvent("nav", "map");
	}

	/// <summary>
	/// Skips inactive buttons and tries, in order: the button matching the player's most recent
	/// battle type and id; the unfinished (EndTime 0) mission with the lowest PowerLevel; any
	/// mission with the lowest PowerLevel; the hunting marker with the lowest PowerLevel; otherwise
	/// null. Ties keep the earlier button, so PowerLevels 5, 3, 3 pick the second.
	/// </summary>
	private BattleButton FindInitialSelectedButton()
	{
		if (battleButtons.Count == 0)
		{
			return null;
		}
		
		ServiceBattleData mostRecent = Managers.Player.MostRecentBattle;
		BattleButton result = null;

		if (mostRecent != null)
		{
			foreach (BattleButton stateButton in battleButtons)
			{
				// Ignore layout controller hidden items completely
				if (!stateButton.gameObject.activeSelf)
					continue;

				BattleData stateMarker = stateButton.marker;

				if (mostRecent.BattleType == stateMarker.battleType && mostRecent.SelectionID == stateMarker.battle_id)
				{
					result = stateButton;
					break;
				}
			}
		}
		
		if (result != null)
			return result;
		
		// find the furthest advanced survival battle
		foreach (BattleButton stateButton in battleButtons)
		{
			// Ignore layout controller hidden items completely
			if (!stateButton.gameObject.activeSelf)
				continue;
			
			BattleData stateMarker = stateButton.marker;
			
			// only picking survival battles
			if (stateMarker.battleType != TCombatType.Mission)
				continue;
			
			// only picking non-completed battles
			if (stateMarker.EndTime != 0)
				continue;
			
			// first survival battle found
			if (result == null)
				result = stateButton;
			// the furthest advanced survival battle if more than one found
			else if (result.marker.PowerLevel > stateMarker.PowerLevel)
				result = stateButton;
		}

		if (result != null)
			return result;

		// find the furthest advanced survival battle
		foreach (BattleButton stateButton in battleButtons)
		{
			// Ignore layout controller hidden items completely
			if (!stateButton.gameObject.activeSelf)
				continue;

			BattleData stateMarker = stateButton.marker;

			// only picking survival battles
			if (stateMarker.battleType != TCombatType.Mission)
				continue;

			// first survival battle found
			if (result == null)
				result = stateButton;
			// the furthest advanced survival battle if more than one found
			else if (result.marker.PowerLevel > stateMarker.PowerLevel)
				result = stateButton;
		}
		
		if (result != null)
			return result;

		foreach (BattleButton stateButton in battleButtons)
		{
			// Ignore layout controller hidden items completely
			if (!stateButton.gameObject.activeSelf)
				continue;

			BattleData stateMarker = stateButton.marker;
			
			// only picking pvp battles
			if (stateMarker.battleType != TCombatType.Hunting)
				continue;

			// first pvp battle found
			if (result == null)
				result = stateButton;
			// the furthest advanced pvp battle if more than one found
			else if (result.marker.PowerLevel > stateMarker.PowerLevel)
				result = stateButton;
		}

		return result;
	}

	private void BeginMapIntro()
	{
		StartCoroutine(MapIntro());
	}

	/// <summary>
	/// Shows the reticle without text, waits introDelay and focuses any selection. The coroutine
	/// then ends once the camera tween and the reticle's targeting have both finished.
	/// </summary>
	private IEnumerator MapIntro()
	{
		Reticle.ClearText();
		Reticle.gameObject.SetActive(true);
		yield return new WaitForSeconds(introDelay);

		if (selectedButton != null)
		{
			FocusOnTarget(selectedButton);
		}
		while (isCameraMoving || Reticle.IsSettingTarget)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The selection is set before anything else, so later steps read the new one. The reticle's
	/// completion callback is replaced on every call. After the tween, HandleDialog runs against
	/// selectedButton as it is at that moment, and only its callback fills and shows the panel for
	/// target.
	/// </summary>
	private void FocusOnTarget(BattleButton target, System.Action callback = null)
	{
		selectedButton = target;

		// With no target nothing is selected, and the info panel only hides.
		mapInfoPanel.Hide(infoPanelTransitionDuration);
		if (target == null)
			return;
		Reticle.ClearText();
		Reticle.OnSetTargetComplete = callback;

		MoveCamera(target.transform.position, delegate {
			isCameraMoving = false;

			// handle dialog after camera & reticle/infopanel stuff
			// since we always want that stuff to show up and not
			// hold up the map from behing interactible

			HandleDialog(delegate {
				mapInfoPanel.PopulateWith(target);
				mapInfoPanel.Show(infoPanelTransitionDuration);
			});
		});
	}
	
	/// <summary>
	/// Keeps the camera's z, so this only pans. rightMid is 150 pixels left of the screen centre
	/// ((width - 300) / 2), so adding the world x gap between the two points places the target that
	/// far left of centre; on a 1024-pixel screen that is x 512 against x 362.
	/// </summary>
	private void MoveCamera(Vector3 pos, System.Action callback = null)
	{
		isCameraMoving = true;
		Vector3 originPoint = mapCamera.ScreenToMapPoint(new Vector2(camera.pixelWidth / 2f, camera.pixelHeight / 2f));
		Vector3 rightMid = mapCamera.ScreenToMapPoint(new Vector2((camera.pixelWidth - 300f) * 0.5f , camera.pixelHeight / 2f));
		Vector3 newTarget = new Vector3(pos.x + (originPoint - rightMid).x, pos.y, mapCamera.transform.position.z);

		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("position", newTarget);
		tweenArgs.Add("time", reticleTransitionDuration);
		tweenArgs.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenArgs.Add("oncomplete", (System.Action)delegate {
			isCameraMoving = false;
			if (callback != null)
			{
				callback();
			}
		});
        iTween.MoveTo(mapCamera.gameObject, tweenArgs);
	}

	void Update()
	{
		CheckForExpiredBattles();
	}

	/// <summary>
	/// Walks the timed, active buttons, and any with under expirationBuffer seconds left is hidden
	/// and dropped; i-- keeps the index on the element that RemoveAt shifts down. An end time of
	/// 100 at game time 98.5 leaves 1.5 seconds, so that marker goes.
	/// </summary>
	private void CheckForExpiredBattles()
	{
		bool isDirty = false;
		
		for (int i = 0; i < battleButtons.Count; ++i)
		{
			if (!battleButtons[i].gameObject.activeSelf)
				continue;
			
			BattleData marker = battleButtons[i].marker;
			
			if (marker.IsTimed)
			{
				float timeLeft = marker.EndTime - DorvaDex.AbstractManagers.GameTime.seconds;
				if (timeLeft < expirationBuffer)
				{
					battleButtons[i].Hide();
					battleButtons.RemoveAt(i--);
					isDirty = true;
				}
			}
		}
		
		if (isDirty)
		{
			// only apply updates to region colors when necessary
			updateRegionColors();

			// A newly hidden selection is replaced and refocused; with nothing left to select the
			// info panel hides.
			if (selectedButton != null && !selectedButton.gameObject.activeSelf)
			{
				selectedButton = FindInitialSelectedButton();
				FocusOnTarget(selectedButton);
			}
		}
	}
	
	/// <summary>
	/// A tk2dButton under Camera.main takes the tap and nothing else runs. Otherwise the marker
	/// check and the MoreInfo check both run against the map camera, so one tap can trigger both.
	/// </summary>
	protected void onFingerTap (int fingerIndex, Vector2 fingerPos)
	{
		// check if hit a button 
		tk2dButton button = ScreenUtil.PickComponent<tk2dButton>(fingerPos, Camera.main);
		if (button != null)
		{
			// do nothing here
			return;
		}
		
		BattleButton battleButton = ScreenUtil.PickComponent<BattleButton>(fingerPos, camera);
		if (battleButton != null)
		{
			OnBattleButtonTapped(battleButton);
		}
		
		Transform more  = ScreenUtil.PickComponent<Transform>(fingerPos, camera);
		if (more != null && more.name == "MoreInfo")
		{
			ShowMoreInfo();
		}
	}
	
	public void ShowMoreInfo()
	{
		Managers.ScreenMgr.Say(selectedButton.marker.desc);
	}
	
	//map interaction
	protected void zoomOut()
	{
		// Skipped while any iTween runs on the zoom parent, so repeated calls don't stack tweens.
		if(iTween.Count(cameraZoomParent.gameObject)<=0)
        	iTween.MoveTo(cameraZoomParent.gameObject, new Vector3(0,0,ZOOMED_OUT_Z), 2f);
	}

	
	private void ensureCameraBounds()
	{
		constraint.refresh();
	}
	
	//map navigation
	public void onTapReturn()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
	}
				                             
	//small mini boss group that can be hunted for trophies (room for more)
	private void createRaidMarkers()
	{
		// Each visible raid gets its mesh loaded from Resources under Map/, centred on its
		// region's renderer bounds at the map's z and parented to that region.
		foreach (ServiceRaidData raidData in Managers.Raid.CurrentRaids)
		{
			if (raidData.IsHidden) {
				continue;
			}
			Transform region = map.Find("world_map/r" + raidData.MapRegion);
			GameObject mesh = Instantiate(Resources.Load("Map/" + raidData.MeshName)) as GameObject;
			mesh.transform.position = new Vector3(region.renderer.bounds.center.x, region.renderer.bounds.center.y, map.position.z);
			mesh.transform.parent = region;
			
			//setup battle buttons
			foreach (int key in raidData.BattleNodes)
			{
				ServiceRaidBattleData battleData = Managers.Raid.GetBattleData(key);
				// Each battle node's marker goes under the mesh's Nodes child, on a child named
				// battle plus the key when one exists. The BattleData is registered before raid_id
				// is set, and the button holds that same object.
				BattleButton button = CreateBattleButton(mesh.transform.Find("Nodes"),
					"battle" + key, raidIcon);
				
				BattleData battle = new BattleData(battleData);
				AddBattleData(battle);
				battle.raid_id = raidData.RaidID;
				if (button != null)
				{
					button.marker = battle;
				}			
			}
		}
	}
	
	/// <summary>
	/// Campaigns at level 0 or below get a mission marker in their location's region; the others
	/// only mark that region safe. Rival markers are created only in onRivalsUpdated.
	/// </summary>
	private void CreateBattleButtons()
	{
		foreach (ServiceCampaignData c in Managers.Mission.CurrentCampaigns)
		{
			if (c.Level <= 0)
			{
				RegionButton region = getRegion(c.Location);
				BattleButton button = CreateBattleButton(region.transform, "marker_mission", missionIcon);
				
				BattleData battle = new BattleData(c);
				
				AddBattleData(battle);
				button.marker = battle;
			}
			else
			{
				setRegionSafe(c.Location);
			}
		}

		Managers.Stats.GetRivalsData();
	}

	/// <summary>
	/// A repeated battle_id is ignored, but the list is re-sorted by location_id on every call.
	/// </summary>
	private void AddBattleData(BattleData data)
	{
		if (!markerHash.ContainsKey(data.battle_id))
		{
			markerHash.Add(data.battle_id, data);
			markerList.Add(data);
		}
		
		markerList.Sort(delegate(BattleData a, BattleData b) {
			return a.location_id.CompareTo(b.location_id);
		});
	}
	
	private bool isLocationUsed(int location)
	{
		foreach (BattleData marker in markerList)
		{
			if (marker.location_id == location)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first location that has no marker and whose region is safe; otherwise the
	/// Mission manager's random location.
	/// </summary>
	private int getUnusedLocation()
	{
		foreach(Location loc in Managers.Mission.GetLocations())
		{
			if (!isLocationUsed(loc.ID) && getRegion(loc.ID).state == RegionButton.STATE_SAFE)
				return loc.ID;
		}
				
		return Managers.Mission.getRandomLocation();
	}
	
	/// <summary>
	/// The rivals are copied so that matched ones can be removed, leaving only rivals with no
	/// button yet.
	/// </summary>
	private void onRivalsUpdated(APIResponse response)
	{
		Debug.Log("Rivals found: " + response.rivals.Count +" newrival=" + response.newRival);
		List<ServiceRivalData> rivals = new List<ServiceRivalData>();
		foreach (ServiceRivalData riv in response.rivals)
		{
			rivals.Add(riv);
		}
		
		//remove out of date rival buttons.
		for (int i = 0; i < battleButtons.Count; ++i)
		{
			if (battleButtons[i].marker.battleType != TCombatType.Hunting)
			{
				continue;
			}
			bool found = false;
			for (int j = 0; j < rivals.Count; ++j)
			{
				//current button matches updated data.
				if (battleButtons[i].marker.battle_id == rivals[j].user_id)
				{
					found = true;	
					//remove riv that matches our old list.
					rivals.RemoveAt(j);
					break;
				}
			}			
			//cur rival can no longer be found in updated rival list, destroy it.
			if (!found)
			{
				// Hunting buttons whose battle_id matches no rival user_id are destroyed; i--
				// keeps the index on the next button.
				Destroy(battleButtons[i].gameObject);
				battleButtons.RemoveAt(i--);
			}
		}
		
		//fill in new rivals
		foreach (ServiceRivalData data in rivals)
		{
			RegionButton region = getRegion(data.Location);
			BattleButton button = CreateBattleButton(region.transform, "marker_pvp", pvpIcon);
			
			BattleData battle = new BattleData(data);
			AddBattleData(battle);
			button.marker = battle;

			// When the response names a new rival, the camera focuses on each created button in
			// turn, so the last one created ends up selected. A map opened for a rival focuses the
			// first one.
			if (!string.IsNullOrEmpty(response.newRival) || _selectRival) {
				_selectRival = false;
				FocusOnTarget(button);
			}
		}

		// A selected rival that the update dropped is replaced, as an expired one is.
		if (selectedButton != null && !battleButtons.Contains(selectedButton))
		{
			selectedButton = FindInitialSelectedButton();
			FocusOnTarget(selectedButton);
		}
		updateRegionColors();
	}

	/// <summary>
	/// Returns the first button of the given type in battleButtons order; with no id, that is
	/// simply the first one. isGroupID compares the string form of campaign_id, otherwise battle_id
	/// is compared. Returns null when nothing matches.
	/// </summary>
	private BattleButton FindMapMarker(TCombatType type, string id = null, bool isGroupID = false)
	{
		for (int i = 0; i < battleButtons.Count; i++) {
			if (battleButtons[i].marker.battleType != type) {
				continue;
			} else {
				if (id == null) {
					return battleButtons[i];
				}

				if (isGroupID) {
					if (battleButtons[i].marker.campaign_id.ToString() == id) {
						return battleButtons[i];
					}
				}
				else if (battleButtons[i].marker.battle_id == id) {
					return battleButtons[i];
				}
			}
		}
		
		return null;
	}
	
	private void pointToTarget(bool panRight = true, float panDuration = 1f)
	{
	}

	private void stopZoom()
	{
	}
	
	/// <summary>
	/// Stops tweens on the camera and pans it by the x and y gap to regionPos, plus 40 units in x,
	/// over 3 seconds; z is left unchanged.
	/// </summary>
	private void pointToRegion(Vector3 regionPos)
	{
		Vector3 diff = regionPos - mapCamera.transform.position;
		Vector3 newTarget = new Vector3(diff.x + 40f, diff.y, 0);
		
		iTween.Stop(mapCamera.gameObject);
		iTween.MoveBy(mapCamera.gameObject, newTarget, 3f);
		
		stopZoom();
	}
	
	public void onTapLeft()
	{
		SwitchSelected(-1);
	}
	
	public void onTapRight()
	{
		SwitchSelected(1);
	}

	private void SwitchSelected(int direction)
	{
		// With five buttons, stepping left from index 0 gives (0 + 5 - 1) % 5 = 4.
		if (battleButtons.Count == 0)
			return;
		int index = 0;
		if (selectedButton != null)
		{
			index = battleButtons.IndexOf(selectedButton);
		}

		// Adding Count keeps the index non-negative when stepping left from 0. If selectedButton
		// isn't in the list, IndexOf gives -1; then left lands on Count - 2 and right on 0.
		index = (index + battleButtons.Count + direction) % battleButtons.Count;
		selectedButton = battleButtons[index];
		// FocusOnTarget hides the panel first and fills it again once the camera settles.
		mapInfoPanel.PopulateWith(selectedButton);
		FocusOnTarget(selectedButton);
	}

	/// <summary>
	/// Casts from the camera's x and y at z -1000 along +z and returns the point of the hit that
	/// comes last in the array Physics.RaycastAll gives. With no hits it returns the zero vector.
	/// </summary>
	protected Vector3 getGlobePoint()
	{
		Ray ray = new Ray(new Vector3(mapCamera.transform.position.x, mapCamera.transform.position.y, -1000f), new Vector3(0,0,1));
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
		int i = 0;
		Vector3 point = new Vector3();
		while (i < hits.Length)
		{
			RaycastHit hit = hits[i];
			point = hit.point;
			i++;
		}
		return point;
	}

	/// <summary>
	/// Requires children r1 to r44 under mapObject; FindChild returns null for a missing one, and
	/// AddComponent then throws. The campaign check reads campaign 1 for every region, so either
	/// all regions start safe or none are changed.
	/// </summary>
	protected void InitializeRegions()
	{	
		for(int id=1; id<=NUM_REGIONS; id++)
		{
			string name = "r"+id;
			Transform region = mapObject.transform.FindChild(name);
			RegionButton rButton = region.gameObject.AddComponent<RegionButton>();
			rButton.regionID = id;
			rButton.regionName = name;
			regionButtons.Add(rButton);
			
			if( Managers.Mission.getCampaignLevel(1) <= 0 )
			{
				rButton.setMaterial(safeMaterial);
				rButton.state = RegionButton.STATE_SAFE;
			}
		}
	}
	
	/// <summary>
	/// getRegion returns null when the child has no RegionButton, and this check guards that case.
	/// </summary>
	protected void setRegionSafe(int location_id)
	{
		RegionButton regionButton = getRegion(location_id);
		if (regionButton != null)
		{
			regionButton.setMaterial(safeMaterial);
			regionButton.state = RegionButton.STATE_SAFE;
		}
	}

	/// <summary>
	/// Parents a new marker under region's rootName child, or under region itself when no such
	/// child exists, at zero local offset. The marker is added to battleButtons before it is
	/// returned. The prefab is expected to carry a tk2dBaseSprite and a BattleButton.
	/// </summary>
	private BattleButton CreateBattleButton(Transform region, string rootName, string spriteName)
	{
		Transform root = region.Find(rootName) ?? region;
		
		GameObject cloneObj = Instantiate(battleMarkerPrefab) as GameObject;
		cloneObj.transform.parent = root;
		cloneObj.transform.localPosition = Vector3.zero;
		Managers.Sprite.SwapSprite(cloneObj.GetComponent<tk2dBaseSprite>(), TSprite.UI, spriteName);
		BattleButton buttonComponent = cloneObj.GetComponent<BattleButton>();
		battleButtons.Add(buttonComponent);
		return buttonComponent;
	}
	
	/// <summary>
	/// Resets every non-dark region to safe. It then marks as danger the region of each marker that
	/// is untimed or has at least expirationBuffer seconds left. A dark region holding such a
	/// marker also becomes danger.
	/// </summary>
	protected void updateRegionColors()
	{
		foreach (RegionButton regionButton in regionButtons)
		{
			if (regionButton.state != RegionButton.STATE_DARK)
			{
				regionButton.setMaterial(safeMaterial);
				regionButton.state = RegionButton.STATE_SAFE;
			}
		}
		
		foreach (BattleButton battleButton in battleButtons)
		{
			if (battleButton.marker.IsTimed)
			{
				float timeLeft = battleButton.marker.EndTime - DorvaDex.AbstractManagers.GameTime.seconds;
				if (timeLeft < expirationBuffer)
				{
					continue;
				}
			}
			
			RegionButton regionButton = getRegion(battleButton.marker.location_id);
			regionButton.setMaterial(dangerMaterial);
			regionButton.state = RegionButton.STATE_DANGER;			
		}
	}
	
	private void OnBattleButtonTapped(BattleButton button)
	{
		Managers.Audio.PlaySound("map_click");
		if (button != null && button.marker != null)
		{
			FocusOnTarget(button);
		}
	}
	
	/// <summary>
	/// Finds the child named r plus the id under mapObject; a missing child throws, and a child
	/// without a RegionButton gives null.
	/// </summary>
	private RegionButton getRegion(int regionID)
	{
		//set region gameobject
		string name = "r"+regionID;
		Transform region = mapObject.transform.FindChild(name);
		RegionButton regionButton = region.gameObject.GetComponent<RegionButton>();
		return regionButton;
	}
		
	public void onTapBattleRating()
	{
		Managers.ScreenMgr.Tooltip.showTooltip("battle_points_icon", TSprite.UI, 
				"Dominance", "Increase Dominance by defeating other players.", 1f);
									   
	}
	
	/// <summary>
	/// Needs a selection. Storing MostRecentBattle lets FindInitialSelectedButton return to this
	/// marker on the next visit. The coroutine starts after the type-specific start call.
	/// </summary>
	public void onBattleTapped()
	{
		Managers.Player.MostRecentBattle = selectedButton.marker.ServiceData;
		
		Managers.Combat.CombatType = selectedButton.marker.battleType;
		switch(selectedButton.marker.battleType)
		{
			case TCombatType.Mission:

			Managers.Mission.startCampaign(selectedButton.marker.campaign_id);
			break;
			
			case TCombatType.Hunting:
			Managers.Combat.StartHunting(selectedButton.marker.battle_id);
			break;
			
			case TCombatType.Raid:
			Managers.Combat.StartRaidBattle(selectedButton.marker.raid_id.ToString(), selectedButton.marker.battle_id);
			break;
		}
		
		//assign appropriate bg
		Managers.Mission.CurrentLocationID = selectedButton.marker.location_id;
		
		StartCoroutine(prepareBattle());
	}
	
	/// <summary>
	/// Starts the screen transition and the sound, then waits half a second before the mission
	/// starts.
	/// </summary>
	private IEnumerator prepareBattle()
	{
		//start loading screen
		Managers.ScreenMgr.startTransition();
		Managers.Audio.PlaySound("logo_sweep");
		yield return new WaitForSeconds(0.5f);
		Managers.Combat.StartMission();
	}
	
	/// <summary>
	/// Campaign ids whose intro dialog has already been offered. The table is created on first use
	/// and lasts only as long as this controller.
	/// </summary>
	private Hashtable _completedDialog;
	private Hashtable completedDialog
	{
		get {
			return _completedDialog ?? (_completedDialog = new Hashtable());
		}
	}

	/// <summary>
	/// Reads selectedButton, so it needs a selection. A campaign is recorded before its lines play,
	/// so its dialog is offered only once even if the campaign has no intro lines. When there are
	/// lines, the popup receives callback; otherwise callback runs at once.
	/// </summary>
	private void HandleDialog(System.Action callback)
	{
		// when populating the info panel we need to check the
		// campaign intro/dialog speech here and declare intention
		// that we've seen the dialog if it exists to its dedicated
		// campaign once

		if (selectedButton.marker.battleType == TCombatType.Mission 
			&& !completedDialog.ContainsKey(selectedButton.marker.campaign_id)) {

			completedDialog.Add(selectedButton.marker.campaign_id, true);

			if (selectedButton.marker.IntroSpeech.Count > 0) {
				Managers.ScreenMgr.DialogPopup.loadLines(selectedButton.marker.IntroSpeech, false, callback);
			}
			else if (callback != null) {
				callback();
			}
		}
		else if(callback != null) {
			callback();
		}
	}
}
