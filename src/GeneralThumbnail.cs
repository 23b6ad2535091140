/*
 * Shows either a unit or an equipment thumbnail, activating one and deactivating the other.
 */
using UnityEngine;

public class GeneralThumbnail : SwipeElement
{
	public UnitInfoThumbnail unitThumbnail;
	public EquipmentThumbnail equipmentThumbnail;

	/// <summary>
	/// Takes a deck index, while setUnit takes a card ID.
	/// </summary>
	public void setUnitByIndex(int unit_index)
	{
		unitThumbnail.Refresh(unit_index);

		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}

	public void setUnit(int unit_id)
	{
		unitThumbnail.LoadCard(new ServiceCardData(unit_id, null));

		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}

	public void setItem(int item_id)
	{
		equipmentThumbnail.Load(item_id);
		
		unitThumbnail.gameObject.SetActive(false);
		equipmentThumbnail.gameObject.SetActive(true);
	}

	public void setFusion(ServiceFusionData fusion)
	{
		// A unit result is preferred; with neither ID above 0, the display is left as it was.
		if (fusion.UnitID > 0)
		{
			setUnit(fusion.UnitID);
		}
		else if (fusion.ItemID > 0)
		{
			setItem(fusion.ItemID);
		}
	}
}
