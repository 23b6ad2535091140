/*
 * Fills one reusable tile in the store popup's grid from a WarBondData or StoreData entry.
 * UpdateElement clears the previous picture and crate, gives the tile whose ItemID matches the
 * popup's selected item a selected frame, and shows cost, special icon and countdown. A tap on a
 * store item selects it through StorePopup.loadItem, which refreshes the info panel; war bond
 * entries are broadcast and other entries open the war bond purchase. Update refreshes the
 * countdown once a second while endTime is above zero, and updateTime hides the tile once it has
 * expired.
 */
using System.Collections;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class StoreItemBox : SwipeElement
{
	public StorePopup storePopup;

	public tk2dSprite image;

	public tk2dSprite costIcon;

	public tk2dSprite specialIcon;

	public GameObject timeLeftRibbon;

	public tk2dTextMesh costLabel;

	public tk2dTextMesh timeLeftLabel;

	public Transform meshTransform;

	public StoreController storeController;

	private GameObject mesh;

	private double endTime;

	private StoreData storeData;

	private bool isWarBondPackage;

	private WarBondData wbData;

	private float updateTimer;

	private void Update()
	{
		if (endTime > 0.0)
		{
			updateTimer -= Time.deltaTime;
			if (updateTimer <= 0f)
			{
				updateTimer = 1f;
				updateTime();
			}
		}
	}

	public override void UpdateElement(int index, DataObject data)
	{
		if (timeLeftRibbon != null)
		{
			timeLeftRibbon.gameObject.SetActive(value: false);
		}
		specialIcon.gameObject.SetActive(value: false);
		costIcon.gameObject.SetActive(value: false);
		string specialIconName;
		bool isSelected = false;
		// Children of image are web sprites and animated pictures left by an earlier entry on this
		// reused tile; they and its crate go, whatever the new entry is.
		foreach (Transform child in image.transform)
		{
			Object.Destroy(child.gameObject);
		}
		if (mesh != null)
		{
			Managers.meshPool.releaseMesh(mesh);
			mesh = null;
		}
		if (data.GetType() == typeof(WarBondData))
		{
			wbData = (WarBondData)data;
			// Cleared so the checks after the branch treat this tile as a war bond entry and not
			// as a store item left from earlier.
			storeData = null;
			isWarBondPackage = true;
			costLabel.text = string.Empty + wbData.WarBondCost;
			specialIconName = wbData.SpecialIcon;
			endTime = wbData.EndTime;
			Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);
		}
		else
		{
			storeData = (StoreData)data;
			isWarBondPackage = false;
			// Selection is read from the popup on every update, so a redraw after loadItem moves
			// the selected frame.
			isSelected = storePopup.getSelectedItem() == storeData.ItemID;
			if (isSelected)
			{
				Managers.Sprite.SwapSprite(GetComponent<tk2dBaseSprite>(), TSprite.UI, "selected_Frame");
			}
			else
			{
				Managers.Sprite.SwapSprite(GetComponent<tk2dBaseSprite>(), TSprite.UI, "reg_frame");
			}
			if (storeData.Bundle != null && storeData.Bundle.Length > 0)
			{
				// Bundle items take their price from IAP, stored back on the StoreData's Cost.
				storeData.Cost = Managers.IAP.getBundleCost(storeData.Bundle);
			}
			costLabel.text = string.Empty + storeData.Cost;
			if (!string.IsNullOrEmpty(storeData.CostIcon))
			{
				Managers.Sprite.SwapSprite(costIcon, TSprite.UI, storeData.CostIcon);
				costIcon.gameObject.SetActive(value: true);
			}
			else
			{
				costIcon.gameObject.SetActive(value: false);
			}
			specialIconName = storeData.SpecialIcon;
			endTime = storeData.EndTime;
			image.scale = Vector3.one;
			// Same picture order as the grid tile: animated prefab, web image, crate mesh, then
			// ItemImage, with no size scaling here.
			if (!string.IsNullOrEmpty(storeData.AnimImage))
			{
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				Transform animPicture = (Transform)Object.Instantiate(Resources.Load("Game Objects/Store/" + storeData.AnimImage, typeof(Transform)));
				animPicture.parent = image.transform;
				animPicture.localPosition = Vector3.zero;
			}
			else if (!string.IsNullOrEmpty(storeData.WebImage))
			{
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				Managers.Sprite.LoadCachedSprite(storeData.WebImage, ImageLoaded, loadFailureImage: true);
			}
			else if (!string.IsNullOrEmpty(storeData.MeshName))
			{
				// The crate is kept in mesh so the release above returns it on the next update.
				mesh = Managers.meshPool.getMesh("crate/" + storeData.MeshName, "crate/basic_crate");
				mesh.transform.parent = meshTransform;
				mesh.transform.localScale = Vector3.one;
				mesh.transform.localPosition = Vector3.zero;
				mesh.transform.localRotation = Quaternion.identity;
				mesh.AddComponent<Rotate>();
			}
			else
			{
				Managers.Sprite.SwapSprite(image, TSprite.UI, storeData.ItemImage);
			}
		}
		// A war bond entry has no store item, so no level requirement.
		if (storeData != null && storeData.FactoryLevelReq > Managers.Upgrade.getUpgradeLevel(1))
		{
			costIcon.gameObject.SetActive(value: false);
			costLabel.gameObject.SetActive(value: false);
		}
		else
		{
			costLabel.gameObject.SetActive(value: true);
		}
		// Entries with an ItemID of zero or less show the literal Volt Coins in place of a price;
		// tapping one calls AddWarBondsTapped.
		if (storeData != null && storeData.ItemID <= 0)
		{
			costLabel.text = "Volt Coins";
		}
		if (endTime > 0.0)
		{
			timeLeftRibbon.gameObject.SetActive(value: true);
			updateTimer = 1f;
			// Fills the ribbon now instead of waiting for the first Update tick.
			updateTime();
		}
		if (specialIconName != null && specialIconName.Length > 0)
		{
			specialIcon.gameObject.SetActive(value: true);
			Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, specialIconName);
		}
		TutorialElement tutorialElement = gameObject.GetComponent<TutorialElement>();
		if (tutorialElement != null && storeData != null)
		{
			tutorialElement.ElementID = "storeItem." + storeData.ItemID;
		}
	}

	private void updateTime()
	{
		// Truncates toward zero: 59.7 seconds left shows 59, and the tile is hidden once the
		// difference reaches -1.
		long secondsLeft = (long)(endTime - AbstractManagers.GameTime.seconds);
		if (secondsLeft < 0)
		{
			gameObject.SetActive(value: false);
		}
		else
		{
			timeLeftLabel.text = string.Empty + FormatUtils.TimeDigital(secondsLeft);
		}
	}

	private void ImageLoaded(GameObject sprite)
	{
		// Parenting under image means the child-destroy loop in the next UpdateElement removes the
		// web sprite.
		sprite.transform.parent = image.transform;
		sprite.transform.localPosition = Vector3.zero;
	}

	public override void OnTapped()
	{
		if (_isSide)
		{
			return;
		}
		if (isWarBondPackage)
		{
			Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
		}
		else if (storeData.ItemID > 0)
		{
			storePopup.loadItem(storeData.ItemID);
		}
		else
		{
			storeController.AddWarBondsTapped();
		}
		// The tween targets the scale captured before the 1.08 bump, so the tile jumps 8% larger
		// and eases back over 0.1 s.
		Hashtable args = new Hashtable();
		args.Add("scale", transform.localScale);
		args.Add("time", 0.1);
		iTween.ScaleTo(gameObject, args);
		transform.localScale *= 1.08f;
	}
}
