/*
 * Shows one unit card in a compact slot: its 3D mesh, name, rarity art, attack, defense and
 * skills. LoadCard fills all of it and is reached through either Refresh overload. Clear empties
 * the slot and sets unit index -1, so taps are ignored. setCombatEntity and refreshStats recolour
 * the stats against the card's base values during combat. The drag callbacks disable the attached
 * ToggleButton, and Update re-enables it half a second after the drag stops.
 */
using System;
using System.Collections.Generic;
using Tyrant.Data;
using static DorvaDex.AbstractManagers;
using UnityEngine;

public class UnitInfoThumbnail : MonoBehaviour 
{ 

  [SerializeField] GameObject frameSlot;
  [SerializeField] tk2dTextMesh attackLabel;
  [SerializeField] tk2dTextMesh defenseLabel;
  [SerializeField] tk2dTextMesh nameLabel;
  [SerializeField] RarityIndicator rarityIndicator;
  [SerializeField] Transform portraitTransform;
  [SerializeField] SkillDisplay[] skillSlots;


  [SerializeField] Transform upgradeAnimation;

  [SerializeField] UnitFrame unitFrame;
  [SerializeField] tk2dSprite rarityImage;
  [SerializeField] tk2dSprite fusionImage;
  [SerializeField] RankIndicator rarityIndication;
  [SerializeField] bool useLargeIcon;

  protected MeshAsset unitMesh;
    
  protected int unit_index;
  protected int uid;
  protected Rotate rotator;
  /// <summary>
  /// Seconds left before the button is re-enabled. Zero or less means no countdown is running.
  /// </summary>
  protected float enableTime;
  protected int slot_id;
  protected TutorialElement tutorialElement;
  /// <summary>
  /// True while this thumbnail has shown the upgrade animation, so it hides the animation only in
  /// that case.
  /// </summary>
  protected bool isAnimating;
  protected CombatEntity entity;
  protected bool dragEnabled = true;
  protected bool allowThumbDrag = true;

  public GameObject FrameSlot { get { return frameSlot; } }
  public ServiceCardData card;

  void Start() 
  {
    // -1 marks a thumbnail not yet assigned to a slot.
    slot_id = -1;
  }

  void Update() 
  { 

    if (enableTime > 0)
    {
      // Counts down each frame and re-enables the button once, when the value crosses zero.
      enableTime -= Time.deltaTime;
      if (enableTime <= 0) 
      { 
        reenableButton();
      }
    }

  }

  public void setSlotID(int slot_id) 
  {
    this.slot_id = slot_id;
  }

  public int getSlotID() 
  {
    return slot_id;
  }

  protected void updateFrameSlot()
  {

    if (rarityImage != null) {
      // Rarity picks the star sprite. For example, rarity 3 uses stars_lv3.
      string rarityImageName = "stars_lv" + Managers.Card.getCardRarity(card.CardID);
      Managers.Sprite.SwapSprite(rarityImage, TSprite.UI, rarityImageName);
    }

    if (fusionImage != null) {
      string fusionImageName = Managers.Card.getCardFusionImage(card.CardID, useLargeIcon);
      // An empty fusion image name hides the fusion sprite. The large icon is drawn at half scale.
      bool showFusion = !string.IsNullOrEmpty(fusionImageName);

      fusionImage.gameObject.SetActive(showFusion);
      fusionImage.scale = useLargeIcon ? Vector3.one * 0.5f : Vector3.one;
      if (showFusion) {
        Managers.Sprite.SwapSprite(fusionImage, TSprite.UI, fusionImageName);
      }
    }

    if (rarityIndication != null) {
      rarityIndication.SetRarity(Managers.Card.getCardRarity(card.CardID));
    }
  }

  protected void updateAnimation() {
    if (upgradeAnimation == null) {
      return;
    }

    if (card != null && Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == card.UnitIndex) {
      upgradeAnimation.parent = portraitTransform;
      upgradeAnimation.localPosition = Vector3.zero;
      upgradeAnimation.localRotation = Quaternion.identity;
      // Scaled to a tenth to fit the portrait.
      upgradeAnimation.localScale = Vector3.one / 10;
      upgradeAnimation.gameObject.SetActive(true);
      isAnimating = true;
    }
    else if (isAnimating == true) {
      if (upgradeAnimation.parent == portraitTransform) {
        upgradeAnimation.gameObject.SetActive(false);
      }
      isAnimating = false;
    }
  }

  private void setValue(tk2dTextMesh label, int value, int baseValue) { 
    label.text = ""+value;
    
    // Green above the base value, white when equal, red below.
    if (value > baseValue) { 
      label.color = Color.green;
    }
    else if (value == baseValue) { 
      label.color = Color.white;
    }
    else { 
      label.color = Color.red;
    }    
  }

  public void setCombatEntity(CombatEntity entity) { 
    this.entity = entity;
    refreshStats();
  }

  public void refreshStats() { 
    int baseAttack = Managers.Card.getCardAttack(card.CardID, card.Level);
    int baseHealth = Managers.Card.getCardHealth(card.CardID, card.Level);

    int attack = baseAttack;
    int health = baseHealth;

    // Combat map cards carry their own attack and health, which replace the level values.
    if (card is ServiceCombatCardMapData) {
      attack = ((ServiceCombatCardMapData) card).Attack;
      health = ((ServiceCombatCardMapData) card).Health;
    }

    // A live combat entity replaces health and adds its attack buffs. For example, base attack 10
    // with a buff total of -15 gives -5, which is clamped to 0 and shown red.
    if (entity != null) {
      health = entity.getHealth();
      attack +=  entity.getAttackBuffTotal();
    }

    if (attack < 0) { 
      attack = 0;
    }
    setValue(attackLabel, attack, baseAttack);
    setValue(defenseLabel, health, baseHealth);
  }

  public void LoadCard(ServiceCardData cardData) {

    unit_index = cardData.UnitIndex;
    entity = null;
    card = cardData;

    Tyrant.Data.Card cardInfo = Managers.Card.GetCardByID (cardData.CardID);

    if (unitMesh == null) { 
      unitMesh = new MeshAsset();
    }

    unitMesh.loadMesh (cardInfo.MeshName, cardInfo.BundleID, portraitTransform);

    updateFrameSlot();
    updateAnimation();

    if (nameLabel != null) { 
      nameLabel.text = cardInfo.Name;
      nameLabel.color = Managers.Card.getRarityColor(cardInfo.Rarity);
    }

    // When a unit frame is present, the frame shows the card, so the stats, skills and rarity
    // indicator below are skipped.
    if (unitFrame != null) {
      unitFrame.setCard(cardData);
      return;
    }
    else {

      if (rarityIndicator != null) {
        rarityIndicator.setLevel(card.Level,Managers.Card.getMaxLevel(card.CardID));
      }
    }

    refreshStats();

    
    List<CardSkill> skills = cardInfo.getLevel(card.Level).Skills;

    int i = 0;
    int displayedSkills = 0;
    // Fills the slots in order with the current level's skills and resets the remaining slots.
    foreach (SkillDisplay skillSlot in skillSlots) {
      if (i < skills.Count) {
        string skillDesc = Managers.Card.getSkillDisplay(cardInfo.ID, skills[i].SkillID, card.Level);
        skillSlot.SetSkill(GetSkillIconSprite(skills[i].SkillID), skillDesc);
        skillSlot.gameObject.SetActive(true);
        displayedSkills++;
      }
      else {
        skillSlot.Reset();
      }

      skillSlot.Refresh();
      i++;
    }

    // Shifts the skill row right to centre fewer skills: one skill moves it 30, two move it 15,
    // and any other count leaves it at 0.
    float xOffset = 0f;
    if (displayedSkills == 1) {
      xOffset = 30;
    }
    else if (displayedSkills == 2) {
      xOffset = 15;
    }
    var skillSlotPos = skillSlots[0].transform.parent.localPosition;
    skillSlots[0].transform.parent.localPosition = new Vector3(xOffset, skillSlotPos.y, skillSlotPos.z);

    if (rarityIndicator != null) {
      rarityIndicator.gameObject.SetActive(true);
    }
    attackLabel.gameObject.SetActive(true);
    defenseLabel.gameObject.SetActive(true);
  }

  public void Refresh(int unit_index) {
    // Deck units are not hand cards, so uid is reset to 0.
    this.uid = 0;
    card = Managers.Deck.getCard(unit_index);

    LoadCard(card);
  }

  public void Refresh(ServiceCombatCardMapData data) {    

    LoadCard(data);
    setUID(data.CardUID);
  }

  protected virtual string GetSkillIconSprite(string skillName) {
    return Managers.Card.getSkillIcon(skillName);
  }

  public int getUnitIndex() {
    return unit_index;
  }

  public void setUID(int uid) {
  
    this.uid = uid;
  }

  public int getUID() {
    return uid;
  }

  public void Clear()
  {
    // -1 fails the positive-index checks in the tap handlers.
    unit_index = -1;

    uid = 0;

    if (unitMesh != null) {
      unitMesh.clearMesh();
    }

    card = null;

    if (nameLabel != null) {
      nameLabel.text = "";
    }

    if (unitFrame) {
      unitFrame.setCard(null);
    }

    if (rarityIndicator != null) {
      rarityIndicator.gameObject.SetActive(false);
    }

    if (rarityIndication != null) {
      rarityIndication.SetRarity(1);
    }

    attackLabel.gameObject.SetActive(false);
    defenseLabel.gameObject.SetActive(false);
    foreach (SkillDisplay skillSlot in skillSlots) {
      skillSlot.Reset();
    }
    // With card null, this hides the upgrade animation if this thumbnail showed it.
    updateAnimation();
  }

  public void onUnitTapped() 
  {
    // Empty slots, with an index of zero or less, broadcast nothing.
    if (unit_index > 0) 
    { 
      Messenger<int,int>.Broadcast("UNIT_TAPPED",unit_index,uid);
    }
  }

  public void onCombatUnitTapped() 
  {
    if (unit_index > 0) 
    { 
      Messenger<int,int>.Broadcast("UNIT_TAPPED",unit_index,uid);
    }
  }

  public void AllowThumbDrag(bool isAllowed) {
    allowThumbDrag = isAllowed;
  }

  public bool isDragAllowed() {
    return allowThumbDrag;
  }

  public void setDragEnabled(bool dragEnabled)
  {
    this.dragEnabled = dragEnabled;
  }

  public void onStartDrag() 
  {
    if (dragEnabled == false) {
      return;
    }

    ToggleButton button = GetComponent<ToggleButton>();

    if (button)
    {
      button.setButtonEnabled(false);
    }
  }

  public void onStopDrag()
  {
    // Starts the half-second countdown that Update uses to re-enable the button and rotator.
    enableTime = 0.5f;
  }

  private void reenableButton() {

    ToggleButton button = GetComponent<ToggleButton>();

    if (button)
    {
      button.setButtonEnabled(true);
    }

    if (rotator != null)
    {
      rotator.setEnabled(true);
    }
  }

  public void setTutorialElement(string elementID, TPromptOrientation orientation = TPromptOrientation.CENTER)
  {
    // The TutorialElement is looked up once and cached. Without one, the call does nothing.
    if (tutorialElement == null) {
      tutorialElement = gameObject.GetComponent<TutorialElement>();

      if (tutorialElement == null) {
        return;
      }
    }

    tutorialElement.ElementID = elementID;  
    tutorialElement.Orientation = orientation;
  }

}
