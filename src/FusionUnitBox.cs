/*
 * Fills one recipe cell with the fusion's result thumbnail and a lock for unresearched recipes.
 * Tapping loads the recipe into the fusion popup.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;


public class FusionUnitBox : SwipeElement
{
	public GeneralThumbnail thumbnail;
	public FusionPopup fusionPopup;
	public tk2dBaseSprite lockSprite;
	public HomeBaseController controller;
	
	protected ServiceFusionData fusionData;
	
	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		_index = index;
		fusionData = (ServiceFusionData)data;
		
		// A null entry leaves the cell as it was.
		if (fusionData == null)
			return;
	
		thumbnail.setFusion(fusionData);
		lockSprite.gameObject.SetActive(!fusionData.isResearched);
	}

	public void onTapped()
	{
		if (fusionData == null)
		{
			return;
		}
		else if (!fusionData.isResearched)
		{
			fusionPopup.LoadFusion(fusionData);
		}
		else 
		{
			fusionPopup.LoadFusion(fusionData);
		}
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(fusionData.UpgradeID);
	}
}
