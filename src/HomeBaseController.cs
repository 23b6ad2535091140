/*
 * Runs the home-base screen: it keeps the HUD in step with player data, routes taps on helicarrier
 * buildings to their popups or screens, and plays a one-time helicarrier destruction sequence.
 * Start fills the HUD, subscribes to Messenger events and finger taps, opens a popup chosen by the
 * screen parameters, may spawn a second helicarrier, and starts the building animations. Update,
 * which does nothing while the helicarrier root is hidden, counts down timers for the label fade,
 * the first camera move and the destruction sequence. Once a second it refreshes building progress
 * gauges and the HUD. Buttons are found by id with a scene-wide search on each lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DorvaDex.AbstractManagers;
using Tyrant.Utils;

public class HomeBaseController : MonoBehaviour
{
    # region Private Data

    /// <summary>
    /// Shown when the destruction countdown reaches zero and hidden once timeToEnd runs out.
    /// </summary>
    public GameObject laser;

    /// <summary>
    /// Assigned only when Start spawns the second helicarrier; the destruction step plays its
    /// explode animation.
    /// </summary>
    protected Animation heliAnimation;
    /// <summary>
    /// Both countdowns are set to 2 seconds by onPlayAnimation(1). timeToEnd only starts counting
    /// after timeToDestroy is used up, so the laser stays on about 2 seconds after the explosion.
    /// </summary>
    protected float timeToDestroy = 0.0f;
    protected float timeToEnd = 0.0f;
    /// <summary>
    /// Keeps the laser_hit sound to a single play during the countdown.
    /// </summary>
    protected bool playedSound = false;

    public Transform secondHeliLocation;
    public GameObject secondHeli;
    public Transform heliRoot;
    public Transform heliTransform;
    public ParticleSystem clouds;
    public Camera heliCamera;
    public CameraShake cameraShake;

    //Popups
    public QuartermasterPopup storePopup;
    public SquadPopup squadPopup;
    public UnitInfoPopup unitInfoPopup;
    public HeliUpgradePopup heliPopup;
    public FusionPopup fusionPopup;
    public HeliUpgradeInfoPopup upgradeInfoPopup;
    public SocialPopup socialPopup;
    public EquipmentPopup equipmentPopup;
    public NewEventPopup newEventPopup;
    public FactionPopup factionPopup;
    public ReviewPopup reviewPopup;
    //Hud Elements
    public tk2dTextMesh softCurrencyLabel;          //Gold.
    public ProgressBar softCurrencyBar;
    public tk2dTextMesh salvageLabel;
    public tk2dTextMesh hardCurrencyLabel;          //WarBond.
    public tk2dTextMesh nameLabel;                  //Name.
    public ProgressBar xpBar;                       //XP.
    public tk2dTextMesh levelLabel;                 //Level.
    public tk2dTextMesh dominanceLabel;
    public AchievementPopup achievementPopup;
    public AchievementTooltip achievementTooltip;
    public tk2dButton questButton;
    public PulseSprite questActiveGlow;
    public GameObject questButtonGlow;
    public tk2dSprite soundButton;
    public tk2dSprite musicButton;
    public tk2dSprite notifButton;
    public FloatText moneyFloatText;
    public KongButton kongButton;
    public TypeWriterLabel heliLabel;
    public TypeWriterLabel locationLabel;
    public ParticleSystem bankCollectionEffect;
    public ParticleScaler bankScaler;

    public GameObject debugButton;

    public Popup CodexMenu;

    public HelicarrierButton guildPoint;
    public HelicarrierButton squadPoint;
    public HelicarrierButton bankPoint;
    public HelicarrierButton storePoint;
    public HelicarrierButton commandPoint;
    public HelicarrierButton engineeringPoint;

    public TBDragOrbit cameraOrbit;
    public Transform[] heliCameraPositions;

    /// <summary>
    /// The laser_hit sound fires once the remaining destroy time drops to this value, so with a
    /// 2-second countdown it plays about 1 second before the explosion.
    /// </summary>
    protected float soundTime = 1.0f;

    /// <summary>
    /// After 0.5 seconds Update moves the camera to position 0.
    /// </summary>
    protected float zoomTime = 0.5f;

    /// <summary>
    /// Starting at 0 makes the first active Update refresh at once; afterwards it is reset to 1
    /// second.
    /// </summary>
    protected float updateTime = 0.0f;// The time before we check again.

    /// <summary>
    /// Set to 5 in Start. When it runs out, the location and heli labels fade from 0.75 to 0 over 2
    /// seconds.
    /// </summary>
    private float labelTime = 0.0f;
    #endregion

    void Start()
    {
        // Called before subscribing so the HUD shows current values on the first frame.
        updatePlayerInfo();
        // Every listener added here is removed in OnDestroy; the two lists must stay matched.
        Messenger.AddListener("PLAYER_CURRENCY_UPDATED", updatePlayerInfo);
        Messenger.AddListener("PLAYER_SETTING_UPDATED", updatePlayerInfo);
        Messenger.AddListener("ACHIEVEMENTS_UPDATED", onAchievementsUpdated);
        Messenger<int>.AddListener("OPEN_UPGRADE_POPUP", onOpenUpgradePopup);
        Messenger<int>.AddListener("MOVE_CAMERA", onMoveCamera);
        Messenger<int>.AddListener("PLAY_ANIMATION", onPlayAnimation);
        Messenger<int>.AddListener("PLAY_MUSIC", onPlayMusic);
        Messenger.AddListener("FUSIONS_UPDATED", updateHelicarrierButtons);
        // The debug button is only shown in dev mode.
        debugButton.SetActive(AppInfo.DevMode);

        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;

        // Overrides the bar value set just above until the next updatePlayerInfo, which the first
        // active Update triggers.
        softCurrencyBar.SetValue(0, 100);

        // Only the first matching key in this chain opens a popup.
        if (Managers.ScreenMgr.ScreenParams.ContainsKey("heliupgrade"))
        {
            // A non-negative "heliupgrade" value opens the info popup for that upgrade; a negative
            // one opens the general upgrade popup.
            int upgradeIndex = System.Convert.ToInt32(Managers.ScreenMgr.ScreenParams["heliupgrade"]);
            if (upgradeIndex >= 0)
            {
                upgradeInfoPopup.OpenPopup(upgradeIndex);
            }
            else 
            {
                heliPopup.OpenPopup();
            }
        }
        else if(Managers.ScreenMgr.ScreenParams.ContainsKey("squadbay"))
        {
            squadPopup.OpenPopup();
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("fuse"))
        {
            fusionPopup.OpenPopup();
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("store"))
        {
            storePopup.OpenPopup();
        }

        // The second helicarrier appears only while at most one campaign is completed and the
        // destruction pref is unset. Update sets that pref when the explosion plays, so later
        // visits skip this.
        if (Managers.Mission.MaxCampaignCompleted <= 1 && !PlayerPrefs.HasKey("helicarrier_destroyed"))
        {
            GameObject newHeli = (GameObject)Instantiate(secondHeli);
            heliAnimation = newHeli.GetComponent<Animation>();
            newHeli.transform.parent = secondHeliLocation;
            newHeli.transform.localScale = Vector3.one;
            newHeli.transform.localPosition = Vector3.zero;
            newHeli.transform.localRotation = Quaternion.identity;
        }
        loadHeliBuildings();

        // The label fade countdown starts together with the achievement tooltip.
        achievementTooltip.open();
        labelTime = 5f;

        // The new-event popup is filled and opened only when an unseen event exists.
        ServiceEventData newEvent = Managers.Events.getNewEvent();
        if (newEvent != null)
        {
            newEventPopup.Refresh(newEvent);
        }
        Managers.Tutorial.SendEvent("inBase", "1");
        updateGraphicsQuality();
        reviewPopup.open();
    }

    private void NotifyCurrentObjective()
    {
        // Only the first achievement in the list is checked.
        List<DorvaDex.Data.DataObject> achievements = Managers.Achievement.getAchievements();
        if (achievements.Count > 0)
        {
            ServiceAchievementData data = (ServiceAchievementData)achievements[0];
            // A notification is sent only while that objective is unfinished; tapping it opens the
            // quest popup.
            if (data.progress < data.max_progress)
            {
                GameNotifications.Send("Current Objective", data.name, "kongregate_button", "victory_loot", onTapQuests);
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribing here stops global messages and taps from reaching this destroyed object.
        Messenger.RemoveListener("PLAYER_CURRENCY_UPDATED", updatePlayerInfo);
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", updatePlayerInfo);
        Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onAchievementsUpdated);
        Messenger<int>.RemoveListener("OPEN_UPGRADE_POPUP", onOpenUpgradePopup);
        Messenger.RemoveListener("FUSIONS_UPDATED", updateHelicarrierButtons);
        Messenger<int>.RemoveListener("MOVE_CAMERA", onMoveCamera);
        Messenger<int>.RemoveListener("PLAY_ANIMATION", onPlayAnimation);
        Messenger<int>.RemoveListener("PLAY_MUSIC", onPlayMusic);

        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    public void updateGraphicsQuality()
    {
        // Clouds flag 1 lowers emission to 0.4 and flag 2 disables the clouds. Any other value,
        // including the default 0, leaves them as they are.
        if (Managers.Effects.getQualityFlag("clouds", 0) == 1)
        {
            clouds.emissionRate = 0.4f;
        }
        else if (Managers.Effects.getQualityFlag("clouds", 0) == 2)
        {
            clouds.gameObject.SetActive(false);
        }
        
        if (Managers.Effects.getQualityFlag("heli", 0) == 1)
        {
            // Heli flag 1 hides the helicarrier model; other values leave it shown.
            heliTransform.gameObject.SetActive(false);
        }
    }

    public void setHeliVisible(bool visible)
    {
        heliRoot.gameObject.SetActive(visible);
    }

    void Update()
    {
        // While the helicarrier root is hidden, every countdown and the once-a-second refresh
        // pause.
        if(!heliRoot.gameObject.activeSelf)
            return;

        if (labelTime > 0f)
        {
            labelTime -= Time.deltaTime;
            if (labelTime <= 0f)
            {
                // iTween calls setLocationLabelAlpha by name on each step with the value moving
                // from 0.75 to 0 over 2 seconds.
                Hashtable param = iTween.Hash("from", 0.75f, "to", 0f, "time", 2f, "onupdate", "setLocationLabelAlpha");
                iTween.ValueTo(gameObject, param);
            }
        }

        if (zoomTime > 0f)
        {
            zoomTime -= Time.deltaTime;
            if (zoomTime <= 0f)
            {
                onMoveCamera(0);
            }
        }

        if (timeToDestroy > 0f)
        {
            timeToDestroy -= Time.deltaTime;
            // The sound waits until the remaining destroy time drops to soundTime and plays only
            // once.
            if (!playedSound && timeToDestroy <= soundTime)
            {
                playedSound = true;
                Managers.Audio.PlaySound("laser_hit");
            }
            if (timeToDestroy <= 0.0f)
            {
                laser.gameObject.SetActive(true);
                // Requires heliAnimation, which only the spawned second helicarrier provides.
                heliAnimation.Play("heli_explode_2");
                Managers.Audio.PlaySound("helisplosion");
                if (cameraShake != null)
                {
                    cameraShake.Shake(0.3f, 1.5f);
                }
                // Persisting this flag stops Start from spawning the second helicarrier again.
                PlayerPrefs.SetInt("helicarrier_destroyed", 1);
            }
        }
        else if (timeToEnd > 0f)
        {
            // Reached only once timeToDestroy is no longer positive, because of the else.
            timeToEnd -= Time.deltaTime;
            if (timeToEnd <= 0.0f)
            {
                laser.gameObject.SetActive(false);
            }
        }

        // Batches the progress and HUD refreshes to about once per second instead of every frame.
        updateTime -= Time.deltaTime;
        if (updateTime < 0.0f)
        {            
            updateBankProgress();
            updateResearchProgress();
            updateFusionProgress();
            updateUnitProgress();
            updatePlayerInfo();
            updateGuildProgress();

            updateTime = 1.0f;
        }

	}

    /// <summary>
    /// The guild gauge is always set to zero.
    /// </summary>
    public void updateGuildProgress()
    {
        HelicarrierButton guildButton = getHeliButton(Upgrade.GUILD);
        if (guildButton != null && guildButton.getTooltip() != null)
        {
            guildButton.getTooltip().setProgress(0);
        }
    }

    public void updateBankProgress()
    {
        // A 0..1 fullness of the bank.
        float percentFull = Managers.Upgrade.getBankPercentFull();

        HelicarrierButton bankButton = getHeliButton(Upgrade.HQ);
        if (bankButton != null && bankButton.getTooltip() != null)
        {
            HelicarrierTooltip tooltip = bankButton.getTooltip();
            tooltip.setProgress(percentFull);
        }
        // Effect scale runs from 0.5 when the bank is empty to 1.0 when full; half full gives
        // 0.75.
        bankScaler.setScale(0.5f + 0.5f * percentFull);
    }

    protected void updateResearchProgress()
    {
        if (Managers.Upgrade.isUpgrading())
        {

            // Progress is elapsed over total time: start 100, end 400, now 250 gives 150 / 300 =
            // 0.5, shown as 50 on the gauge.
            float totalTime = Managers.Upgrade.getUpgradeEndTime() - Managers.Upgrade.getUpgradeStartTime();
            float timePassed = GameTime.seconds - Managers.Upgrade.getUpgradeStartTime();
            HelicarrierButton researchButton = getHeliButton(Upgrade.ENGINEERING);
            if (researchButton != null)
            {
                // Only the button is checked for null here; its tooltip is used directly.
                researchButton.getTooltip().setProgress(timePassed / totalTime);
            }
        }
        else 
        {
            HelicarrierButton researchButton = getHeliButton(Upgrade.ENGINEERING);
            if (researchButton != null)
            {
                researchButton.getTooltip().setProgress(0);
            }
        }
    }

    protected void updateFusionProgress()
    {
        ServiceUserTaskData tasks = Managers.Player.taskData;
        // A ForgeItem above 0 marks a forge in progress.
        int upIndex = Managers.Player.taskData.ForgeItem;
        if (upIndex > 0)
        {
            // Same elapsed-over-total fraction as the research gauge, using the forge start and
            // end times.
            float totalTime = tasks.ForgeEndTime - tasks.ForgeStartTime;
            float timePassed = GameTime.seconds - tasks.ForgeStartTime;
            HelicarrierButton fusionButton = getHeliButton(Upgrade.ARMORY);
            if (fusionButton != null)
            {
                fusionButton.getTooltip().setProgress(timePassed / totalTime);
            }
        }
        else
        {
            HelicarrierButton fusionButton = getHeliButton(Upgrade.ARMORY);
            if (fusionButton != null)
            {
                fusionButton.getTooltip().setProgress(0);
            }
        }
    }

    protected void updateUnitProgress()
    {
        ServiceUserTaskData tasks = Managers.Player.taskData;
        // A UnitUpgradeIndex above 0 marks a unit upgrade in progress.
        int upIndex = Managers.Player.taskData.UnitUpgradeIndex;
        if (upIndex > 0)
        {
            // Same elapsed-over-total fraction as the research gauge, using the unit upgrade start
            // and end times.
            float totalTime = tasks.UnitUpgradeEndTime - tasks.UnitUpgradeStartTime;
            float timePassed = GameTime.seconds - tasks.UnitUpgradeStartTime;
            HelicarrierButton squadButton = getHeliButton(Upgrade.BARRACKS);
            if (squadButton != null)
            {
                squadButton.getTooltip().setProgress(timePassed / totalTime);
            }
        }
        else
        {
            HelicarrierButton squadButton = getHeliButton(Upgrade.BARRACKS);
            if (squadButton != null)
            {
                squadButton.getTooltip().setProgress(0);
            }
        }
    }

    public void onPlayMusic(int musicIndex)
    {
        // -1 stops music, 1 plays the default track and 2 the boss track. Any other index is
        // ignored.
        switch (musicIndex)
        {
            case -1:
                Managers.Audio.StopMusic();
                break;
            case 1:
                Managers.Audio.PlayDefaultMusic();
                break;
            case 2:
                Managers.Audio.PlayBossMusic();
                break;
        }
    }

    public void onMoveCamera(int cameraIndex)
    {
        // Out-of-range indices are ignored rather than indexing past the array.
        if (cameraIndex < 0 || cameraIndex >= heliCameraPositions.Length)
            return;

        Transform cameraTransform = heliCameraPositions[cameraIndex];

		cameraOrbit.setCameraPosition(cameraTransform);
    }

    public void onPlayAnimation(int animationIndex)
    {
        // Only index 1 is recognised; it starts the 2-second destruction countdown that Update
        // runs.
        switch (animationIndex)
        {
            case 1:
                timeToDestroy = 2.0f;
                timeToEnd = 2.0f;
                break;
        }
    }

    protected void setLocationLabelAlpha(float alpha)
    {
        tk2dTextMesh label = locationLabel.GetComponent<tk2dTextMesh>();
        tk2dTextMesh heliLabel = this.heliLabel.GetComponent<tk2dTextMesh>();
        // Only the location label is null-checked; heliLabel is used whenever it exists.
        if (label != null)
        {
            label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
            // The heli label takes the location label's RGB with the new alpha.
            heliLabel.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
        }
    }

    public void updatePlayerInfo()
    {
        //Currency.
        softCurrencyLabel.text = string.Format("{0}/{1}", Managers.Player.Gold, Managers.Player.MaxGold);
        softCurrencyLabel.Commit();

        softCurrencyBar.SetValue(Managers.Player.Gold, Managers.Player.MaxGold);

        hardCurrencyLabel.text = "" + Managers.Player.WarBonds;
        hardCurrencyLabel.Commit();

        // The dominance label is hidden unless the rating is above zero.
        dominanceLabel.gameObject.SetActive(Managers.Player.TrophyRating > 0);
		dominanceLabel.text = "" + Managers.Player.TrophyRating;

        salvageLabel.text = "" + Managers.Player.SalvagePoints;
        salvageLabel.Commit();

        //Player Name.
        nameLabel.text = "" + Managers.Player.PlayerName;
        nameLabel.Commit();

        //UserXP.
        xpBar.SetValue(Managers.Player.XP - Managers.Player.BaseXP, Managers.Player.NextXP - Managers.Player.BaseXP);
        levelLabel.text = "" + Managers.Player.Level;
        levelLabel.Commit();

        updateMusicButtons();

        // Every currency or settings message also refreshes the quest button state through this
        // call.
        onAchievementsUpdated();
    }

    private void updateMusicButtons()
    {
        // Each setting picks its on or off sprite name.
        Managers.Sprite.SwapSprite(musicButton, TSprite.UI, Managers.Player.MusicSetting ? "button_music" : "button_music_off");
        Managers.Sprite.SwapSprite(soundButton, TSprite.UI, Managers.Player.SoundSetting ? "button_sound" : "button_sound_off");
        Managers.Sprite.SwapSprite(notifButton, TSprite.UI, Managers.Player.NotifSetting ? "notifications_button_on" : "notifications_button_off");
notifButton.gameObject.SetActive(true);
    }

    public void openUpgradeInfo(int upgrade_id)
    {
        upgradeInfoPopup.OpenPopup(upgrade_id);
    }

    public void onTapUpgradeHeli(int upgrade_id)
    {
        heliPopup.OpenPopup(upgrade_id);
    }

    public void onTapHeli(int upgrade_id)
    {
        handleTapHeli(upgrade_id);
    }

    public void handleTapHeli(int upgrade_id)
    {
        handleViewHeli(upgrade_id);
    }

    public void handleViewHeli(int upgrade_id)
    {
        // Building taps are ignored while the dialog popup is open.
        if (Managers.ScreenMgr.DialogPopup.isOpen())
            return;

        switch (upgrade_id)
        {
            case HelicarrierButton.HELI_STORE://Store
                onTapStore();
                break;
            case HelicarrierButton.HELI_GENERATOR://HQ
                onTapBank();
                break;
            case HelicarrierButton.HELI_SQUADS://Barracks
                onTapSquads();
                break;
            case HelicarrierButton.HELI_ARMORY://Armory
                onTapArmory();
                break;
            case HelicarrierButton.HELI_RESEARCH://Engineering
                // The research building opens the upgrade popup at index 0.
                heliPopup.OpenPopup(0);
                break;
            case HelicarrierButton.HELI_GUILD: //Guild, go to Guild Screen
                Managers.ScreenMgr.NavigateTo(TScreen.Guild);
                break;
            case HelicarrierButton.HELI_COMMAND: //Command, go to Guild Screen
                Managers.ScreenMgr.NavigateTo(TScreen.Guild);
                break;
        }
    }

    public void OnTapInfopedia()
    {
        Managers.ScreenMgr.InfopediaPopup.OpenPopup();
    }

    public void onTapMap()
    {
        Managers.ScreenMgr.NavigateTo(TScreen.Map);
    }

    public void onTapSquads(bool editMode = false)
    {
        // The flag is set before opening so the popup opens in the requested mode.
        squadPopup.IsEditMode = editMode;
        squadPopup.OpenPopup();
    }

    public void onTapStore()
    {
        storePopup.OpenPopup();
    }

    public void onTapArmory()
    {
        fusionPopup.OpenPopup();
    }

    public void onTapSalvage()
    {
        // Salvage opens the squad popup in normal mode.
        onTapSquads();
    }

    public void onTapCodex()
    {
        CodexMenu.OpenPopup();
    }

    public void onTapKong()
    {
        kongButton.OnKongButton();
    }

    public void onTapBank()
    {
        // Collection only happens when the bank holds more than 0.
        if (Managers.Upgrade.getCurrentBankAmount() > 0)
        {
            // The float text shows getAmountToCollect, read before collectMoney runs.
            onMoneyCollected(Managers.Upgrade.getAmountToCollect());
            Managers.Upgrade.collectMoney();
            // Refreshes the gauge and bank effect scale at once instead of waiting for the
            // once-a-second tick.
            updateBankProgress();
            Managers.Audio.PlaySound("collect");
            bankCollectionEffect.Play();
        }
    }

    public void onTapSensors()
    {
        onTapMap();
    }

    public void onTapRepairBay()
    {
    }

    public void onTapQuests()
    {
        achievementPopup.OpenPopup();
    }

    public void onTapDebug()
    {
        Managers.ScreenMgr.NavigateTo(TScreen.DebugScreen);
    }

    public void onTapPremiumCurrency()
    {
        Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", 0);
    }

    protected void loadHeliBuilding(HelicarrierButton button, string meshName, string name, int upgrade_id)
    {
        // Refreshes the tooltip, runs the button's Update once, then starts every Animation under
        // the button.
        button.updateTooltipVisibility();
        button.Update();
        Animation[] anims = button.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            anim.Play();
        }
    }

    protected void loadHeliBuildings()
    {
        // Starts the five buildings listed here when the screen loads.
        loadHeliBuilding(squadPoint, "squadbay", "Squad Bay", Upgrade.BARRACKS);
        loadHeliBuilding(engineeringPoint, "research_1" , "Research Lab", Upgrade.ENGINEERING);
        loadHeliBuilding(bankPoint, "money_generator_1", "Generator", Upgrade.HQ);
        loadHeliBuilding(storePoint, "store_1" , "Armory", Upgrade.ARMORY);
        loadHeliBuilding(commandPoint, "command_1", "Command Room", Upgrade.GUILD);
    }

    public void onCardSelected(ServiceCardData card)
    {
    }

    public void onOpenUpgradePopup(int upgrade_id)
    {
        heliPopup.OpenPopup(upgrade_id);
    }

    public void openUnitPopup(int unit_index)
    {
        unitInfoPopup.OpenPopup(unit_index);
    }

    public void openUnitPopup(ServiceCardData cardData)
    {
        unitInfoPopup.OpenPopup(cardData);
    }

    #region SETTINGS

    public void onTapSound()
    {
        Managers.Player.SoundSetting = !Managers.Player.SoundSetting;

        Managers.ScreenMgr.Notify("Sound " + (Managers.Player.SoundSetting ? "Enabled" : "Disabled"));
    }


    public void onTapMusic()
    {
        Managers.Player.MusicSetting = !Managers.Player.MusicSetting;

        Managers.ScreenMgr.Notify("Music " + (Managers.Player.MusicSetting ? "Enabled" : "Disabled"));
	}

    public void onTapNotif()
    {
        Managers.Player.NotifSetting = !Managers.Player.NotifSetting;

        Managers.ScreenMgr.Notify("Notifications " + (Managers.Player.NotifSetting ? "Enabled" : "Disabled"));
    }

    #endregion

    public void onMoneyCollected(int money)
    {
        // Zero or negative amounts show nothing and send no tutorial event.
        if (money <= 0)
            return;

        Managers.Tutorial.SendEvent("tappedGenerator", "1");

        // The text is placed at the HQ building's screen position and raised 50 units. If no HQ
        // button is found, the position is the zero vector.
        moneyFloatText.transform.position = getHeliScreenPosition(Upgrade.HQ);
        moneyFloatText.transform.Translate(0, 50, 0);
        moneyFloatText.FloatSpeed = 3;
        moneyFloatText.DoFloat("" + money, Color.white );
        Managers.Audio.PlaySound("objective_complete");
    }

    public void updateHelicarrierButtons()
    {
        // FindObjectsOfType returns only active HelicarrierButtons, so inactive ones are not
        // refreshed.
        HelicarrierButton[] buttons = FindObjectsOfType(typeof(HelicarrierButton)) as HelicarrierButton[];
        foreach (HelicarrierButton button in buttons)
        {
            button.updateTooltipVisibility();
        }
    }

    public HelicarrierButton getHeliButton(int upgrade_id)
    {
        // Searches the scene on every call and returns the first button with a matching id, or
        // null. The once-a-second refresh runs this several times.
        HelicarrierButton[] buttons = FindObjectsOfType(typeof(HelicarrierButton)) as HelicarrierButton[];
        foreach (HelicarrierButton button in buttons)
        {
            if (upgrade_id == button.id)
            {
                return button;
            }
        }

        return null;

    }

    public Vector3 getHeliScreenPosition(int upgrade_id)
    {
        HelicarrierButton button = getHeliButton(upgrade_id);
        if (button != null)
        {
            Vector3 heliPos = button.transform.position;
            return ScreenUtil.getScreenPos(heliCamera, heliPos, -500);
        }
        return Vector3.zero;
    }

    public void onAchievementsUpdated()
    {
        bool hasReadyAchievements = Managers.Achievement.hasReadyAchievements();

        // The quest button is shown only when at least one achievement exists.
        if (Managers.Achievement.getAchievements().Count == 0)
        {
            questButton.gameObject.SetActive(false);
        }
        else
        {
            questButton.gameObject.SetActive(true);
        }

        questActiveGlow.gameObject.SetActive(hasReadyAchievements);
        // The tutorial event is sent only after at least two campaigns are completed and an
        // achievement is ready.
        if (hasReadyAchievements && Managers.Mission.MaxCampaignCompleted >= 2)
        {
            Managers.Tutorial.SendEvent("hasCompletedObjective", "1");
        }
    }

    public void onTapReports()
    {
        socialPopup.OpenPopup();
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        // Taps pass through to buildings only while no popup is open.
        if (Managers.ScreenMgr.IsPopupOpen)
            return;

        // Uses heliCamera to find the building under the finger.
        HelicarrierButton objectHit = ScreenUtil.PickComponent<HelicarrierButton>(fingerPos, heliCamera);

        if (objectHit == null)
        {
            return;
        }

        // Disabled buildings ignore taps.
        if (objectHit.isEnabled())
        {
            objectHit.onTap();
        }
    }
}
