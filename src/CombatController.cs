/*
 * Sets up the combat screen and handles tap-based unit selection. On Start it subscribes to
 * Messenger events, picks a terrain name from the current campaign or location, and loads it from
 * Resources or an asset bundle; OnDestroy removes the same listeners and calls EpicDeathEnd. A
 * finger tap picks an entity through the battle camera and stores it in highlightedEntity, which
 * drives the detail panel, the reticle and the target pointer, and Update refreshes the pointer
 * every frame. Entity add and remove messages reparent new entities under battleParent and clear
 * the selection when the highlighted entity leaves. Path queries go to the player or enemy
 * NavigationPath, and EpicDeathScene runs a camera-and-effects coroutine before invoking its
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CombatController : MonoBehaviour
{
    /// <summary>
    /// reticle marks the tapped entity and activeReticle marks the unit passed to
    /// highlightActiveUnit; each is a single object that is reparented onto whichever entity it
    /// marks.
    /// </summary>
    public GameObject reticle;
    public GameObject activeReticle;
    public GameObject kongButton;

    public Transform        battleParent;
    public CombatFloatText floatTextTemplate;
    public UnitInfoThumbnail      detailPanel;
    public UnitInfoPopup    infoPopup;
    public LanePointer      targetPointer;
    public CombatPlayer     player;
    public BattleCamera     battleCamera;
    public GameObject       slotSelection;
    public tk2dTextMesh     speedLabel;

    /// <summary>
    /// EpicDeath passes zoomValue and zoomLength to battleCamera.zoom and turnLength to
    /// iTween.LookTo.
    /// </summary>
    public float zoomValue     = 13.0f;
    public float zoomLength    = 0.5f;
    public float slowmoValue   = 0.25f;
    public float slowmoLength  = 0.1f;
    public float turnLength    = 1.5f;
    public float shakeValue    = 0.01f;
    public float explosionDelay = 0.25f;

    /// <summary>
    /// GetPointOnPath and GetPathTo choose between these two paths by the isPlayerOwned flag.
    /// </summary>
    [SerializeField] protected NavigationPath EnemyPath;
    [SerializeField] protected NavigationPath PlayerPath;

    /// <summary>
    /// Holds the current terrain instance so loadTerrain can destroy it before creating another.
    /// </summary>
    private GameObject    terrain;
    /// <summary>
    /// Set by onFingerTap, and null after a tap that hits nothing or after the entity is removed or
    /// destroyed.
    /// </summary>
    private CombatEntity  highlightedEntity;

    /// <summary>
    /// Set to true when EpicDeath starts and back to false only after its callback has run.
    /// </summary>
    public bool isPaused;

	// Use this for initialization
	void Start ()
    {
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        // Removal and destruction go to the same handler, so either one clears a highlighted
        // entity.
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
        Messenger<UnitInfoThumbnail>.AddListener("UNIT_DRAG_STARTED", onUnitDragStarted);
        Messenger<int, int>.AddListener("UNIT_TAPPED", onUnitTapped);

        // The battle camera copies the main camera's viewport rect so both render to the same
        // screen area.
        battleCamera.rect = Camera.main.rect;

        if(Managers.Tutorial.InTutorial){
            kongButton.SetActive(true);
        } else {
            kongButton.SetActive(false);
        }

        // The detail panel stays hidden until a tap selects an entity, and its thumbnail cannot be
        // dragged.
        detailPanel.AllowThumbDrag(false);
        detailPanel.gameObject.SetActive(false);

        int locationID;
        Location location;
        string terrainName;

        int mapBundle = 0;
        // In a mission, the campaign's MapBG and MapBundle win when MapBG is set. Otherwise the
        // location's MapBG is used with bundle 0, which loadTerrain turns into bundle 2.
        if (Managers.Combat.CombatType == TCombatType.Mission) {
            ServiceCampaignData campaign = Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign());
            locationID = campaign.Location;
            location = Managers.Mission.LocationByID(locationID);
            if (!string.IsNullOrEmpty(campaign.MapBG)) {
                terrainName = campaign.MapBG;
                mapBundle = campaign.MapBundle;

            } else {
                terrainName = location.MapBG;
            }
        } else {
            locationID = Managers.Mission.CurrentLocationID;
            // Outside missions, a location id of zero or less falls back to location 1.
            if (locationID <= 0) locationID = 1;
            location = Managers.Mission.LocationByID(locationID);
            terrainName = location.MapBG;
        }

        Debug.Log("Using location=" + locationID + " loc = " + location);


        // The debug cheat replaces the terrain name from either branch, but mapBundle keeps its
        // value.
        if (CheatUtil.CombatDebugEnabled)
            terrainName = CheatUtil.CombatDebugSceneName;

        loadTerrain(terrainName, mapBundle);

        updateSpeedLabel();

        if (CheatUtil.CombatDebugEnabled)
            player.SetupCombatDebug();
    }

    void OnDestroy()
    {
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
        Messenger<UnitInfoThumbnail>.RemoveListener("UNIT_DRAG_STARTED", onUnitDragStarted);
        Messenger<int, int>.RemoveListener("UNIT_TAPPED", onUnitTapped);
        // Stops any running EpicDeath coroutine and resets Time.timeScale to 1 when the controller
        // is torn down.
        EpicDeathEnd();
    }

    void Update()
    {
        // With no highlighted entity this only hides the pointer. Otherwise it moves the pointer
        // to follow the moving units.
        updateTargetPointer(highlightedEntity);
    }

    public void onPlayerSpeedTapped () {
        // Cycles 1 to 2 to 4 and back to 1, and any other stored value resets to 1.
        if (Managers.Player.CombatSpeedSetting == 1) {
            Managers.Player.CombatSpeedSetting = 2;
        }else if (Managers.Player.CombatSpeedSetting == 2){
            Managers.Player.CombatSpeedSetting = 4;
        }else{
            Managers.Player.CombatSpeedSetting = 1;
        }
        updateSpeedLabel();
    }
    void updateSpeedLabel() {
        speedLabel.text = "Speed: "+Managers.Player.CombatSpeedSetting+"x";
    }

    public void onUnitTapped(int unit_index, int uid){
        if(!Managers.Tutorial.InTutorial){
            infoPopup.OpenPopup(unit_index);
            
            // A uid above zero also marks the card as in hand. The whole handler does nothing
            // during the tutorial.
            if(uid > 0){
                infoPopup.setCardInHand(uid);
            }

        }
    }

    public Vector3 GetPointOnPath( Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned )
    {
        if ( isPlayerOwned ) {
            return PlayerPath.NextStep( currentPos, targetPos );
        } else {
            return EnemyPath.NextStep( currentPos, targetPos );
        }
    }

    public List<NavigationPoint> GetPathTo( Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned )
    {
        if ( isPlayerOwned ) {
            return PlayerPath.PathTo( currentPos, targetPos );
        } else {
            return EnemyPath.PathTo( currentPos, targetPos );
        }
    }

    public void onTapReturn(){
        Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
    }

    public void onTapInfo()
    {
        if ( highlightedEntity != null && !Managers.Tutorial.InTutorial ) 
        {
			// UnitIndex on the entity's own cardData is set to 0 before the popup opens with it.
			highlightedEntity.cardData.UnitIndex = 0;
			infoPopup.OpenPopup(highlightedEntity.cardData);
        }
    }

    #region P31 Code Addition for Dragging
    virtual protected void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += onFingerDragBegin;
        FingerGestures.OnFingerDragMove += onFingerDragMove;
        FingerGestures.OnFingerDragEnd += onFingerDragEnd;
        FingerGestures.OnFingerTap += onFingerTap;

        // The orthographic size is 300 on phones and 380 otherwise, and it is reapplied every time
        // the component is enabled.
        if (PhoneDoubleSize.isPhone) {
            battleCamera.orthographicSize = 300f;
        }else{
            battleCamera.orthographicSize = 380f;
        }
    }

    virtual protected void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= onFingerDragBegin;
        FingerGestures.OnFingerDragMove -= onFingerDragMove;
        FingerGestures.OnFingerDragEnd -= onFingerDragEnd;
        FingerGestures.OnFingerTap -= onFingerTap;
    }

    protected void onFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
    }

    protected void onFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
#pragma warning disable 219
        Vector3 worldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);
#pragma warning restore 219
    }

    protected void onFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
    }

    /// <summary>
    /// pick the target.
    /// </summary>
    /// <param name="fingerIndex"></param>
    /// <param name="fingerPos"></param>
    protected void onFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        // The pointer is hidden on every tap. A tap on a tk2dButton returns here and leaves the
        // selection unchanged, and Update shows the pointer again on the next frame.
        targetPointer.gameObject.SetActive(false);

        tk2dButton button = Tyrant.Utils.ScreenUtil.PickComponent<tk2dButton>(fingerPos, Camera.main);
        if (button != null)
            return;

        // see if the camera picks any collider
        highlightedEntity = Tyrant.Utils.ScreenUtil.PickEntity(null, fingerPos, battleCamera.GetComponent<Camera>());
        if (highlightedEntity != null) {
            // set the detail panel
            detailPanel.LoadCard(player.GetCardData(highlightedEntity.cardData.CardUID));
            detailPanel.setCombatEntity(highlightedEntity);
            detailPanel.gameObject.SetActive(true);

            updateTargetPointer(highlightedEntity);

            // attach Reticle
            attachReticle(highlightedEntity, false);
        } else {
            detailPanel.gameObject.SetActive(false);
            attachReticle(null, false);
        }
    }
    #endregion

    #region P31 Code Addition for Dragging
    /// <summary>
    /// The pointer is hidden first and shown again only when the entity has a target with health
    /// above 0. It is drawn from the entity's position to the target's x coordinate. Panel stats
    /// refresh for any non-null entity, even one without a target.
    /// </summary>
    public void updateTargetPointer(CombatEntity entity = null)
    {
        targetPointer.gameObject.SetActive(false);

        if ( entity != null ) {
            CombatEntity target = player.getTarget(entity);
            if ( target != null && target.getHealth() > 0 ) {
                Vector3 srcPos = entity.getPosition();
                Vector3 dstPos = target.getPosition();
                targetPointer.setPointer(srcPos, dstPos.x);
                targetPointer.gameObject.SetActive(true);
            }
            detailPanel.refreshStats();
        }
    }

    public void onUnitDragStarted(UnitInfoThumbnail thumb)
    {
        if (thumb != null) {
        }
    }

    /// <summary>
    /// Uses activeReticle, which is separate from the tap reticle, so both can be visible on
    /// different units at once.
    /// </summary>
    public void     highlightActiveUnit(CombatEntity entity)
    {
        attachReticle(entity, true);
    }

    public CombatEntity     getHighlightedEntity()
    {
        return highlightedEntity;
    }

    public CombatEntity getHighlightedTarget()
    {
        if ( highlightedEntity != null ) {
            return player.getTarget(highlightedEntity);
        }
        return null;
    }

    public CombatEntity getTarget(CombatEntity entity)
    {
        return player.getTarget(entity);
    }

    protected GameObject getReticle(bool isActive)
    {
        if ( isActive ) {
            return activeReticle;
        }
        return reticle;
    }

    /// <summary>
    /// A null entity hides and unparents the reticle. Otherwise the reticle is parented to the
    /// entity at local origin so it moves with it, and because only one object exists, attaching it
    /// to a new entity takes it off the previous one.
    /// </summary>
    protected void attachReticle(CombatEntity entity, bool isActive)
    {
        GameObject          reticle = getReticle(isActive);

        if ( entity == null ) {
            reticle.SetActive(false);
            reticle.transform.parent =  null;
        } else {
            reticle.transform.parent        = entity.getTransform();
            reticle.transform.localPosition = Vector3.zero;
            reticle.SetActive(true);
        }
    }

    /// <summary>
    /// a new entity is added. cache it and attach to battle parent
    /// </summary>
    /// <param name="entity"></param>
    public void onCombatEntityAdded(CombatEntity entity)
    {
        // The pointer is refreshed because the new entity may now be the highlighted unit's
        // target.
        entity.setParent(battleParent);
        updateTargetPointer(highlightedEntity);
    }

    public void onCombatEntityRemoved(CombatEntity entity)
    {
        // Both reticles are detached, so activeReticle is hidden too, whichever unit it was on.
        if ( highlightedEntity == entity ) {
            detailPanel.gameObject.SetActive(false);
            attachReticle(null, false);
            attachReticle(null, true);
            highlightedEntity = null;
        }
        updateTargetPointer(highlightedEntity);
    }


    /// <summary>
    /// display a floating text on world space
    /// </summary>
    /// <param name="position"></param>
    /// <param name="text"></param>
    /// <param name="color"></param>
    public void displayFloatText(Vector3 position, string text, Color color, string icon = null, float scale = 1.0f)
    {
        // Any exception while creating the text is logged and swallowed, so combat code calling
        // this carries on.
        try {
            // Each call clones the template, places it at the given world position and scales it
            // uniformly, for example scale 2 gives localScale (2,2,2).
            CombatFloatText combatTextFloatText = Instantiate(floatTextTemplate) as CombatFloatText;
            combatTextFloatText.battleCamera = battleCamera.transform;
            combatTextFloatText.transform.position = position;
            combatTextFloatText.transform.localScale = scale * Vector3.one;
            combatTextFloatText.DoFloat(text, color, icon);
        } catch (Exception e) {
            Debug.Log(e.ToString());
        }
    }


    /// <summary>
    /// load the terran asset
    /// 
    /// </summary>
    public void loadMeshFromBundle(string assetName, Transform asset)
    {
        // Also serves as the asset-bundle load callback, and assetName is not used. The terrain
        // sits under battleParent at y -0.1 with unit scale.
        terrain                         = asset.gameObject;
        terrain.transform.parent        = battleParent;
        terrain.transform.localPosition = new Vector3(0, -0.1f, 0);
        terrain.transform.localScale    = Vector3.one;
        terrain.layer                   = battleParent.gameObject.layer;

        // The true argument includes inactive children, so every descendant gets battleParent's
        // layer.
        foreach(Transform child in terrain.GetComponentsInChildren<Transform>(true)) {
            child.gameObject.layer = terrain.layer;
        }

        // set the culling layer must match the BattleCamera layer
        Light[] lights = terrain.GetComponentsInChildren<Light>();
        foreach(Light light in lights) {
            // Each light is limited to the terrain's single layer.
            light.cullingMask = 1 << terrain.layer;
        }

    }

    /// <summary>
    /// load the specified terrain tyrant asset
    /// </summary>
    /// <param name="terrainName"></param>
    void loadTerrain(string terrainName, int mapBundle = 0)
    {
        // if i was loaded, destroyed it
        if ( terrain != null ) {
            GameObject.Destroy(terrain);
            terrain = null;
        }

        // Bundle 0 means the default bundle 2.
        if (mapBundle == 0) {
            mapBundle = 2;
        }

        // Resources is tried first. If the name is missing there and the bundle is loaded, the
        // bundle's loadAsset takes over with loadMeshFromBundle as its callback and this method
        // returns. If the bundle is not loaded, jungle_sunset from Resources is used instead.
        UnityEngine.Object resource = Resources.Load("Terrain/" + terrainName);
        if ( resource == null ) {
            if (Managers.AssetBundles.isBundleLoaded(mapBundle)) {
                Managers.AssetBundles.loadAsset(terrainName, mapBundle, loadMeshFromBundle);
                return;
            } else {
                resource = Resources.Load("Terrain/jungle_sunset");
            }
        }

        GameObject newInst = (GameObject)Instantiate(resource);
        loadMeshFromBundle(string.Empty, newInst.transform);
    }

    #endregion

    #region Special Effects

    public void EpicDeathScene(CombatEntity entity, Action callback)
    {
        StartCoroutine(EpicDeath(entity, callback));
    }

    public void EpicDeathEnd()
    {
        // Stops every coroutine on this component, not just EpicDeath.
        StopAllCoroutines();
        Time.timeScale = 1.0f;
    }

    protected IEnumerator EpicDeath(CombatEntity entity, Action callback)
    {
        // In order, the coroutine zooms the camera, turns this object toward the entity, shakes
        // the camera, plays a one-shot explosion and a looping ground crater on the entity, and
        // plays a sound.
        isPaused = true;
        battleCamera.zoom(zoomValue, zoomLength, true);
        iTween.LookTo(gameObject, entity.getPosition(), turnLength);
        battleCamera.shake(25, 1.0f);
        CombatEffect effect = new CombatEffect {SkillID = "death", Amount = 0, EffectName = "big_explosion", Duration = 1, LoopForever = false, PlayImmediate= false};
        entity.doEffect(effect, false, true);
        effect = new CombatEffect {SkillID = "death", OnGround = true, Amount = 0, EffectName = "crater", Duration = 1, LoopForever = true, PlayImmediate= false};
        entity.doEffect(effect, false, false);
        Managers.Audio.PlaySound("missile_hit_big");

        // Together with the next wait this is 2.1 seconds of scaled game time before the time
        // scale is reset and the callback runs.
        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(0.1f);
        Time.timeScale = 1.0f;
        callback.Invoke();
        isPaused = false;
    }
    #endregion
} // END CombatController
