/*
 * Drives the unit detail popup: it shows one card's stats, portrait, level and upgrade preview,
 * and offers salvage, upgrade, rush, play, equipment and codex actions. Both OpenPopup overloads
 * store the card and call Refresh. Refresh re-reads the card from the deck, fills the panels and
 * ends in onUpdateTime. A LocalTimer started on enable calls onUpdateTime once a second, so the
 * speed-up panel, progress bar and button visibility follow a running upgrade. Messenger events
 * for inventory, initial data and upgrade success also trigger Refresh, and the costs cached by
 * these refreshes are read later by the tap handlers.
 */
using System;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;

public class UnitInfoPopup : Popup
{

  public tk2dSprite image;
  public tk2dTextMesh currentSPLabel;
  public tk2dTextMesh currentPremiumCurrencyLabel;
  public tk2dTextMesh salvageValueLabel;
  public tk2dTextMesh upgradeValueLabel;
  public tk2dTextMesh upgradeTimeCostLabel;
  public tk2dButton salvageButton;
  public tk2dButton upgradeButton;
  public tk2dButton playButton;
  public GameObject upgradeArrow;
  public Animator upgradeAnimation;
  public UnitFrame unitFrame;
  public GenericInfoPanel statPanel;
  public UnitPortrait portrait;
  public LevelIndicator levelIndicator;
  public HomeBaseController controller;
  public GameObject speedUpPanel;
  public ProgressBar upgradeProgressBar;
  public tk2dTextMesh rushCostLabel;
  public tk2dSprite rushCostIcon;

  [SerializeField] Transform codexButton;

  [SerializeField] SkillsGrid skillsGrid;

  /// <summary>
  /// Scrap still needed beyond what the card already holds. Refresh sets it only on the base screen
  /// for an owned unit, and onUpgradeTapped compares it with the player's SalvagePoints.
  /// </summary>
  protected int upgradeCost;
  /// <summary>
  /// Premium-currency price of finishing the running upgrade. onUpdateTime recomputes it each tick
  /// and onRushTapped reads it.
  /// </summary>
  protected int rushCost;

  protected GameObject unitMesh;
  protected int unit_index;

  protected ServiceCardData card;
  protected LocalTimer timer;
  /// <summary>
  /// Combat card id set by setCardInHand and sent with COMBAT_CARD_SELECTED. Refresh resets it to
  /// -1.
  /// </summary>
  protected int uid;

  void Start() {
    base.Start();
    SetupCodexButton();
  }

  /// <summary>
  /// Adds the LocalTimer only once, so repeated enable and disable cycles reuse one component. It
  /// calls onUpdateTime by name every second.
  /// </summary>
  protected void ensureTimer() {
    if (timer == null) {
      timer = gameObject.AddComponent<LocalTimer>();
      timer.Interval = 1.0f;
      timer.NotifyMethod = "onUpdateTime";
    }
  }

  public void OnEnable() {
    // The same handlers are removed in OnDisable, so a hidden popup gets no refreshes and
    // re-enabling does not register them twice.
    Messenger.AddListener("CARD_INVENTORY_UPDATED", Refresh);
    Messenger.AddListener("INITIAL_DATA_UPDATED", Refresh);
    Messenger.AddListener("UPGRADE_CARD_SUCCESS", Refresh);

    ensureTimer();
    timer.StartTimer();
  }

  public void OnDisable() {
    Messenger.RemoveListener("CARD_INVENTORY_UPDATED", Refresh);
    Messenger.RemoveListener("INITIAL_DATA_UPDATED", Refresh);
    Messenger.RemoveListener("UPGRADE_CARD_SUCCESS", Refresh);

    ensureTimer();
    timer.StopTimer();
  }

  /// <summary>
  /// Looks the card up in the deck by unit index. The other overload takes the card object directly
  /// and leaves unit_index unchanged.
  /// </summary>
  public void OpenPopup(int unit_index) {
    this.unit_index = unit_index;
    card = Managers.Deck.getCard(unit_index);
    
    OpenPopup();
    Refresh();
  }

  public void OpenPopup(ServiceCardData card) {
    this.card = card;

    OpenPopup();
    Refresh();
  }

  public override void onShow() {
    Refresh();
  }

  public void Refresh() {

    // Re-reads owned units by UnitIndex so a changed level, scrap or deck membership is shown. A
    // card with a UnitIndex of zero or less is shown as it was passed in.
    if (card != null && card.UnitIndex > 0) {
      card = Managers.Deck.getCard(card.UnitIndex);
    }

    statPanel.LoadCard(card);
    // Equipment is loaded only for owned units, those with a positive UnitIndex.
    if (card.UnitIndex > 0) {
      statPanel.setEquipment(card.EquipmentID);
    }
    
    portrait.LoadCard(card.CardID);
    levelIndicator.setLevel(card.Level, Managers.Card.getMaxLevel(card.CardID));
    setTitle(HeaderName + " - " + Managers.Card.getCardName(card.CardID));
    
    if (unitFrame != null) {
      unitFrame.setCard(card);
    }

    updateAnimation();

    upgradeButton.gameObject.SetActive(true);
    salvageValueLabel.gameObject.SetActive(true);
    playButton.gameObject.SetActive(false);

    // Clears any hand card id, so the play button hidden above stays hidden until setCardInHand is
    // called again.
    uid = -1;

    // Upgrade and salvage are offered only on the base screen and only for owned units.
    if (Managers.ScreenMgr.CurrentScreen != TScreen.Base || card.UnitIndex <= 0) {
      SetActiveUpgradeAndSalvage(false);
    }
    else {
      // For example, an UpgradeCost of 500 with 120 CurrentSP gives 380, shown as -380.
      upgradeCost = card.UpgradeCost - card.CurrentSP;
      upgradeValueLabel.text = "-" + upgradeCost;
      upgradeTimeCostLabel.text = FormatUtils.TimeFull(card.UpgradeTime);
      salvageValueLabel.text = "" + card.SalvageValue;

      // Units assigned to a deck cannot be salvaged, so both salvage controls are hidden.
      if (card.DeckID > 0) {
          salvageButton.gameObject.SetActive(false);
          salvageValueLabel.gameObject.SetActive(false);
      }
      else {
          salvageButton.gameObject.SetActive(true);
          salvageValueLabel.gameObject.SetActive(true);
      }

      upgradeButton.gameObject.SetActive(true);
      upgradeValueLabel.gameObject.SetActive(true);
      if (upgradeTimeCostLabel != null) {
        upgradeTimeCostLabel.gameObject.SetActive(true);
      }

      updateUpgrades();
    }

    if (card.UnitIndex <= 0 && speedUpPanel != null) {
      speedUpPanel.SetActive(false);
    }

    // Sends the tutorial event whenever the card is below max level and no upgrade is running,
    // even when not on the base screen.
    if (card.Level < Managers.Card.getMaxLevel(card.CardID) && !Managers.Card.isUpgrading()) {
      Managers.Tutorial.SendEvent("nav", "unitInfoUpgrade");
    }

    updateCurrency();
    // Ending with onUpdateTime applies the max-level, upgrading and hero rules, which can hide
    // controls that were just shown above.
    onUpdateTime();
  }

  /// <summary>
  /// Builds the preview of what the next level adds and loads it into the skills grid.
  /// </summary>
  private void updateUpgrades() {
    var stats = new List<ServiceStatData>();

    // compute stat diff
    Tyrant.Data.Card cardData = Managers.Card.GetCardByID (card.CardID);
    Tyrant.Data.CardLevelStats curLvl = cardData.getLevel (card.Level);
    Tyrant.Data.CardLevelStats nextLvl = cardData.getLevel (card.Level + 1);
    // Shows no preview at max level, where the next level is missing, or while this unit is the
    // one upgrading. The grid is emptied instead.
    if (nextLvl == null || (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == card.UnitIndex)) {

      if (skillsGrid != null) {
        skillsGrid.EmptyData();
      }
      return;
    }

    // Attack and defense rows appear only when the next level raises them, and they show the
    // current and next values.
    if ((nextLvl.Attack - curLvl.Attack) > 0) {
      stats.Add (new ServiceStatData ("Attack", "" + Managers.Card.getCardAttack (card.CardID, card.Level), "" + Managers.Card.getCardAttack (card.CardID, card.Level + 1), "icon_attack"));
    }
    
    if ((nextLvl.Health - curLvl.Health) > 0) {
      stats.Add (new ServiceStatData ("Defense", "" + Managers.Card.getCardHealth (card.CardID, card.Level), "" + Managers.Card.getCardHealth (card.CardID, card.Level + 1), "icon_defense"));
    }
    
    // A skill present on both levels gets a row only when its X value rises, showing the old and
    // new X.
    foreach (Tyrant.Data.CardSkill skill in curLvl.Skills) {
      Tyrant.Data.CardSkill nextSkill = nextLvl.Skills.Find (s => s.SkillID.CompareTo (skill.SkillID) == 0);
      if (nextSkill != null && (nextSkill.X - skill.X) > 0) {
        ServiceStatData newStat = new ServiceStatData (Managers.Card.getCardSkillName (skill), "" + (nextSkill.X - skill.X));
        newStat.icon = Managers.Card.getSkillIcon (skill.SkillID);
        newStat.desc = Managers.Card.GetSkillTypeByID(skill.SkillID).Desc;
        newStat.valueColor = Color.green;
        stats.Add (new ServiceStatData (Managers.Card.getCardSkillName (skill), "" + skill.X, "" + nextSkill.X, Managers.Card.getSkillIcon (skill.SkillID) + " 1"));
      }
    }

    // Skills from the next level are added with a starting value of 0.
    foreach (Tyrant.Data.CardSkill skill in nextLvl.Skills) {
      if (!curLvl.Skills.Find (s => s.SkillID.CompareTo (skill.SkillID) == 0)) {
        ServiceStatData newStat = new ServiceStatData (Managers.Card.getCardSkillName (skill), "" + skill.X);
        newStat.icon = Managers.Card.getSkillIcon (skill.SkillID);
        newStat.desc = Managers.Card.GetSkillTypeByID(skill.SkillID).Desc;
        newStat.valueColor = Color.green;
        stats.Add (new ServiceStatData (Managers.Card.getCardSkillName (skill), "0", skill.X.ToString(), Managers.Card.getSkillIcon (skill.SkillID) + " 1"));
      }
    }

    if (skillsGrid != null) {
      skillsGrid.RefreshData(stats.convertDataList<ServiceStatData>());

      Vector3 gridPos = skillsGrid.transform.localPosition;
      // Centres the grid by the visible row count. For example, with a cellHeight of 40, gridRows
      // of 3 and 2 stats, Min(3, 1) is 1, so y becomes 20.
      gridPos.y = skillsGrid.cellHeight * Mathf.Min(skillsGrid.gridRows, stats.Count - 1) / 2f;
      skillsGrid.transform.localPosition = gridPos;
    }
  }

  private void updateCurrency() {
    currentSPLabel.text = "" + Managers.Player.SalvagePoints;
    
    if (currentPremiumCurrencyLabel != null) {
      currentPremiumCurrencyLabel.text = "" + Managers.Player.WarBonds;
    }
  }

  public void setCardInHand(int uid) {
    this.uid = uid;
    // The play button stays hidden during the tutorial.
    playButton.gameObject.SetActive(!Managers.Tutorial.InTutorial);
  }

  public void onPlayTapped() {
    // Sends the stored uid, with -1 as the second argument.
    Messenger<int, int>.Broadcast("COMBAT_CARD_SELECTED", uid, -1);
    ClosePopup();
  }

  protected void updateAnimation()
  {
    if (upgradeAnimation == null || card == null) {
      return;
    }

    // The upgrade animation is reparented onto this popup's unit frame and reset to its origin
    // only when it is not already active.
    if (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == card.UnitIndex) {
      if (upgradeAnimation.gameObject.activeSelf == false) {
        upgradeAnimation.transform.parent = unitFrame.transform;
        upgradeAnimation.transform.localPosition = Vector3.zero;
        upgradeAnimation.transform.localRotation = Quaternion.identity;
        upgradeAnimation.gameObject.SetActive(true);
      }
    }
    else if (upgradeAnimation.gameObject.activeSelf && upgradeAnimation.transform.parent == unitFrame.transform) {
      upgradeAnimation.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Runs every second from the timer and also at the end of Refresh.
  /// </summary>
  public void onUpdateTime() {
    updateCurrency();

    if (card == null) {
        return;
    }

    if (Managers.ScreenMgr.CurrentScreen != TScreen.Base || card.UnitIndex <= 0) {
        SetActiveUpgradeAndSalvage(false);
        return;
    }

    // At max level nothing can be upgraded, so the upgrade controls and the preview grid are
    // hidden.
    if (card.Level >= Managers.Card.getMaxLevel(card.CardID)) {
        upgradeButton.gameObject.SetActive(false);
        upgradeValueLabel.gameObject.SetActive(false);
        if (upgradeTimeCostLabel != null) {
            upgradeTimeCostLabel.gameObject.SetActive(false);
        }
        if (skillsGrid != null) {
            skillsGrid.gameObject.SetActive(false);
        }
    } else {
        upgradeButton.gameObject.SetActive(true);
        upgradeValueLabel.gameObject.SetActive(true);            
        if (upgradeTimeCostLabel != null) {
            upgradeTimeCostLabel.gameObject.SetActive(true);
        }
        if (skillsGrid != null) {            
            skillsGrid.gameObject.SetActive(true);
        }
    }
    

    // When this unit is the one upgrading, salvage is hidden and the speed-up panel replaces the
    // upgrade controls.
    if (Managers.Card.getUpgradingIndex() == card.UnitIndex) {
      salvageButton.gameObject.SetActive(false);
      salvageValueLabel.gameObject.SetActive(false);
      
      int index = Managers.Card.getUpgradingIndex();
      if (index == 0) {
        speedUpPanel.SetActive(false);
        return;
      }

      speedUpPanel.SetActive(true);

      upgradeButton.gameObject.SetActive(false);
      upgradeValueLabel.gameObject.SetActive(false);
      if (upgradeTimeCostLabel != null) {            
        upgradeTimeCostLabel.gameObject.SetActive(false);
      }
      if (skillsGrid != null) {            
        skillsGrid.gameObject.SetActive(false);
      }

      long endTime = Managers.Card.getUpgradeEndTime();
      long startTime = Managers.Card.getUpgradeStartTime();
      // A negative remainder means the upgrade has ended, so the panel is hidden.
      long timeLeft = (endTime - GameTime.seconds);
      if (timeLeft < 0) {
        speedUpPanel.SetActive(false);
        return;
      }

      rushCost = Managers.Store.getSpeedUpCost((int)timeLeft);
      
      // A negative cost leaves the label and icon as they were.
      if (rushCost >= 0) {
        rushCostLabel.text = "" + rushCost;
        rushCostIcon.gameObject.SetActive(true);
      }

      // Progress is elapsed seconds over total seconds. For example, a start of 100, an end of 700
      // and a current time of 400 gives 300 of 600.
      upgradeProgressBar.SetValue((int)(GameTime.seconds - startTime), (int)(endTime - startTime));
      string text = "Upgrading";

      // The same timer also tracks equipment removal, which changes only the caption.
      if (Managers.Player.taskData.UnitUpgradeEquipment > 0) {
        text = "Removing Equipment";
      }
      upgradeProgressBar.SetText(text + " - " + FormatUtils.TimeFull(timeLeft)); 
    }
    else {
      speedUpPanel.SetActive(false);
      Tyrant.Data.Card card_info = Managers.Card.GetCardByID(card.CardID);
      // Heroes and units in a deck cannot be salvaged.
      salvageButton.gameObject.SetActive(!card_info.IsHero && !(card.DeckID > 0));
      salvageValueLabel.gameObject.SetActive(!card_info.IsHero && !(card.DeckID > 0));
    }
  }

  /// <summary>
  /// Shows or hides all upgrade and salvage controls together. The time label and skills grid are
  /// optional.
  /// </summary>
  private void SetActiveUpgradeAndSalvage(bool active)
  {
    upgradeButton.gameObject.SetActive(active);
    salvageButton.gameObject.SetActive(active);
    upgradeValueLabel.gameObject.SetActive(active);
            
    if (upgradeTimeCostLabel != null) {
      upgradeTimeCostLabel.gameObject.SetActive(active);
    }
    if (skillsGrid != null) {            
      skillsGrid.gameObject.SetActive(active);
    }

    salvageValueLabel.gameObject.SetActive(active);
  }

  void SetupCodexButton() {
    if (codexButton == null) {
      return;
    }

    codexButton.gameObject.SetActive(true);
    // Pins the codex button to the top-left corner of the tk2d camera's screen. It is inset by
    // half the button's renderer bounds.
    var cam = FindObjectOfType<tk2dCamera>();
    if (cam != null) {
      var pos = new Vector3(-cam.ScreenExtents.width / 2 + codexButton.renderer.bounds.extents.x,
        cam.ScreenExtents.height / 2 - codexButton.renderer.bounds.extents.y, codexButton.localPosition.z);
      codexButton.localPosition = pos;
    }
  }

  public void onSalvageTapped() {
    // Salvage is blocked during the tutorial. Otherwise it needs confirmation because it removes
    // the unit.
    if (Managers.Tutorial.InTutorial) {
      return;
    }

    Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onSalvageConfirmed);
    Managers.ScreenMgr.ConfirmPopup.openConfirm("Salvage", "Salvaging will remove this unit and add Scrap.  Continue?");
  }

  public void onSalvageConfirmed() {
    Managers.Store.SalvageCard(card.UnitIndex);
    Managers.Audio.PlaySound("salvage");
    ClosePopup();
  }

  public void onUpgradeTapped() {
    // While any upgrade runs, a tap opens the speed-up popup for the unit being upgraded instead
    // of starting a new upgrade.
    if (Managers.Card.isUpgrading()) {
      ServiceCardData upgrading_card = Managers.Deck.getCard(Managers.Card.getUpgradingIndex());
      string unit_name = Managers.Card.getCardName(upgrading_card.CardID);
      Managers.ScreenMgr.SpeedUpPopup.setInfo(SpeedUpPopup.SPEED_UP_UNIT_UPGRADE, "You are currently upgrading " + unit_name + ".  Speed this up?",
        "",Managers.Card.getUpgradeStartTime(),Managers.Card.getUpgradeEndTime());
    }
    else if (upgradeCost > Managers.Player.SalvagePoints) {
      Managers.ScreenMgr.Say("You do not have enough Scrap for that.  Earn more scrap from missions or by salvaging units.");
    }
    else {
      Managers.Store.UpgradeCard(card.UnitIndex);
      Managers.Audio.PlaySound("upgrade");        
    }
  }

  public void onRushTapped() {
    if (Managers.Card.isUpgrading() == false) {
      return;
    }

    // Without enough premium currency, the shortfall is broadcast. For example, a cost of 50 with
    // 20 held requests 30.
    if (Managers.Player.WarBonds >= rushCost) {
      Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmRush);
      Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Upgrade for " + rushCost + " Volt Coins?");
    }
    else {
      Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", rushCost - Managers.Player.WarBonds);
    }
  }

  public void onConfirmRush() {
    Managers.Card.rushUpgrading();
  }

  public void onTapEquipment() {
    if (controller != null) {
      controller.equipmentPopup.OpenPopup(card.UnitIndex);
    }
  }

  public void onTapCodex() {
    Managers.ScreenMgr.InfopediaPopup.OpenUnit(card.CardID);
  }
}
