/*
 * Renders one equipment item: its image, rarity stars or indicator, positive attack and defense
 * bonuses, its name in rarity colour, and an optional skill bonus. Load looks the item up and
 * stores its ID before calling updateFrameSlot, which reads that stored ID.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class EquipmentThumbnail : MonoBehaviour
{
	public GameObject frameSlot;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh attackLabel;
	public tk2dTextMesh defenseLabel;
	public tk2dSprite image;
	public SkillDisplay skillSlot;
	public tk2dSprite rarityImage;

	public RankIndicator rarityIndication;

	protected int equipment_id;
	protected int uid;
	protected bool dragEnabled = true;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	protected void updateFrameSlot()
	{
		// The rarity sprite and indicator are both optional; rarity 3 selects "stars_lv3".
		if (rarityImage != null)
		{
			int rarity = Managers.Equipment.getEquipmentRarity(equipment_id);
			string spriteName = "stars_lv" + rarity;
			Managers.Sprite.SwapSprite(rarityImage, TSprite.UI, spriteName);
		}

		if (rarityIndication != null)
		{
			rarityIndication.SetRarity(Managers.Equipment.getEquipmentRarity(equipment_id));
		}
	}

	public void Load(int equipment_id)
	{
		ServiceEquipmentData data = Managers.Equipment.getEquipmentByID(equipment_id); 
		// An unknown ID logs a warning and returns, leaving the previous item's display and ID in
		// place.
		if (data == null)
		{
			Debug.LogWarning ("Cannot find equipment id=" + equipment_id);
			return;
		}

		this.equipment_id = equipment_id;

		Managers.Sprite.SwapSprite(image, TSprite.UI, data.Image);

		updateFrameSlot();

		// Both bonus labels are hidden and re-shown only for bonuses above zero, so a reused
		// thumbnail drops old values.
		attackLabel.gameObject.SetActive(false);
		defenseLabel.gameObject.SetActive(false);

		if (data.AttackBonus > 0)
		{
			attackLabel.gameObject.SetActive(true);
			attackLabel.text = "+" + data.AttackBonus;
		}
		if (data.DefenseBonus > 0)
		{
			defenseLabel.text = "+" + data.DefenseBonus;
			defenseLabel.gameObject.SetActive(true);
		}
		if (nameLabel != null)
		{
			nameLabel.text = "" + data.Name;
			nameLabel.color = Managers.Card.getRarityColor(data.Rarity);
		}

		if (data.SkillBonus != null)
		{
			skillSlot.SetSkill(GetSkillIconSprite(data.SkillBonus.SkillID), "+" + data.SkillBonus.X);
			skillSlot.Refresh();
		}
		else
		{
			// Without a skill bonus the slot is reset, so no earlier skill remains.
			skillSlot.Reset();
		}
	}

	/// <summary>
	/// Virtual, so subclasses can supply a different icon lookup.
	/// </summary>
	protected virtual string GetSkillIconSprite(string skillName)
	{
		return Managers.Card.getSkillIcon(skillName);
	}

	public int getEquipmentID()
	{
		return equipment_id;
	}
}
