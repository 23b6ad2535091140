/*
 * Shows a card in a unit frame by loading a material named for the card's rarity, or an off
 * material when there is no card or its ID is 0. It also sets or hides the level indicator.
 * Without a Renderer, nothing at all is updated.
 */
using UnityEngine;

public class UnitFrame : MonoBehaviour
{
	public LevelIndicator levelIndicator;
	protected GameObject rarityRing;
	
	public void setCard(ServiceCardData card)
	{
		Renderer ren = GetComponent<Renderer>();
		if (ren == null) {
			return;
		}
		
		string material_name = "unitframe_off";
		
		if (card != null && card.CardID > 0) {
			material_name = "unitframe" + Managers.Card.getCardRarity(card.CardID);
		}
		
		// If the material is not found under Resources/Materials, the current material stays in
		// place.
		Material unit_material = Resources.Load("Materials/"+material_name, typeof(Material)) as Material;
		if (unit_material != null) {
			ren.material = unit_material;
		}
		
		if (rarityRing != null) {
			Destroy(rarityRing);
		}
		
		if (levelIndicator != null) {
			if (card == null || card.CardID == 0) {
				levelIndicator.gameObject.SetActive(false);
			} else {
				levelIndicator.setLevel(card.Level, Managers.Card.getMaxLevel(card.CardID));
				levelIndicator.gameObject.SetActive(true);
			}
		}
	}
}
