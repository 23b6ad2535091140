/*
 * Fills one reusable store tile from either a WarBondData or a StoreData entry and reacts when it
 * is tapped. UpdateElement clears what the previous entry left, picks one picture source, shows a
 * locked overlay when the required level is not met, and starts a countdown when the entry has an
 * end time. Update then refreshes that countdown once a second through updateTime, which hides the
 * whole tile once the time has run out. A web picture arrives later through ImageLoaded, and
 * OnTapped sends a war bond entry out as a message and other entries to the StoreController.
 */
using System.Collections;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class StoreGridBox : SwipeElement
{
	public tk2dSprite image;

	public tk2dSprite wbIcon;

	public tk2dSprite costIcon;

	public tk2dSprite discountRibbon;

	public tk2dSprite specialIcon;

	public GameObject timeLeftRibbon;

	public tk2dTextMesh titleLabel;

	public tk2dTextMesh costLabel;

	public tk2dTextMesh discountLabel;

	public tk2dTextMesh timeLeftLabel;

	public tk2dTextMesh factoryReqLabel;

	public tk2dSprite blackOut;

	public Transform meshTransform;

	public StoreController storeController;

	private GameObject mesh;

	private double endTime;

	private StoreData storeData;

	private bool isWarBondPackage;

	private WarBondData wbData;

	/// <summary>
	/// Seconds until the next countdown refresh; Update counts it down only while endTime is above
	/// zero, and UpdateElement resets it to one.
	/// </summary>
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
		// A tile is reused for other entries, so ribbons and icons start hidden and only the
		// branches below turn them back on.
		if (timeLeftRibbon != null)
		{
			timeLeftRibbon.gameObject.SetActive(value: false);
		}
		discountRibbon.gameObject.SetActive(value: false);
		specialIcon.gameObject.SetActive(value: false);
		costIcon.gameObject.SetActive(value: false);
		Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_item");
		string specialIconName;
		// Exact type compare: a WarBondData goes down the first branch and every other data object
		// is cast to StoreData.
		if (data.GetType() == typeof(WarBondData))
		{
			wbData = (WarBondData)data;
			isWarBondPackage = true;
			wbIcon.gameObject.SetActive(value: true);
			titleLabel.text = string.Empty + wbData.WarBondAmount;
			costLabel.text = string.Empty + wbData.WarBondCost;
			specialIconName = wbData.SpecialIcon;
			endTime = wbData.EndTime;
			Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);
		}
		else
		{
			storeData = (StoreData)data;
			isWarBondPackage = false;
			wbIcon.gameObject.SetActive(value: false);
			if (storeData.Bundle != null && storeData.Bundle.Length > 0)
			{
				// For a bundle the price shown is the one from IAP, written back onto the
				// StoreData's Cost before it goes into costLabel.
				storeData.Cost = Managers.IAP.getBundleCost(storeData.Bundle);
			}
			titleLabel.text = string.Empty + storeData.ItemTitle;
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
			// Children of image are leftover web-loaded sprites and animated pictures from an earlier
			// entry; they are destroyed before a new picture is chosen.
			foreach (Transform child in image.transform)
			{
				Object.Destroy(child.gameObject);
			}
			if (mesh != null)
			{
				Managers.meshPool.releaseMesh(mesh);
				mesh = null;
			}
			meshTransform.gameObject.SetActive(value: false);
			// Only one picture source is used, checked in this order: animated prefab, web image,
			// crate mesh, then the plain ItemImage sprite.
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
				meshTransform.gameObject.SetActive(value: true);
				// The pooled crate is kept in the mesh field so the next UpdateElement hands it
				// back to the pool before choosing a new picture.
				mesh = Managers.meshPool.getMesh("crate/" + storeData.MeshName, "crate/basic_crate");
				mesh.transform.parent = meshTransform;
				mesh.transform.localScale = Vector3.one * 1.25f;
				mesh.transform.localPosition = Vector3.zero;
				mesh.transform.localRotation = Quaternion.identity;
			}
			else
			{
				Managers.Sprite.SwapSprite(image, TSprite.UI, storeData.ItemImage);
				if (image != null)
				{
					Bounds bounds = image.GetBounds();
					// Large sprites are shrunk: 300 by 220 passes neither first test (300 ≤ 320,
					// 220 ≤ 250) but 300 > 250 gives 0.75; image.scale was reset to one above, so
					// smaller sprites keep full size.
					if (bounds.size.x > 320f || bounds.size.y > 250f)
					{
						image.scale = new Vector3(0.5f, 0.5f, 0.5f);
					}
					else if (bounds.size.x > 250f || bounds.size.y > 200f)
					{
						image.scale = new Vector3(0.75f, 0.75f, 0.75f);
					}
				}
			}
		}
		// Compares the item's FactoryLevelReq with the level reported for upgrade 1; when the
		// requirement is higher the tile is darkened, the requirement label shown and the price
		// hidden.
		if (storeData != null && storeData.FactoryLevelReq > Managers.Upgrade.getUpgradeLevel(1))
		{
			blackOut.gameObject.SetActive(value: true);
			factoryReqLabel.gameObject.SetActive(value: true);
			costIcon.gameObject.SetActive(value: false);
			costLabel.gameObject.SetActive(value: false);
		}
		else
		{
			blackOut.gameObject.SetActive(value: false);
			if (factoryReqLabel != null)
			{
				factoryReqLabel.gameObject.SetActive(value: false);
			}
			costLabel.gameObject.SetActive(value: true);
		}
		if (endTime > 0.0)
		{
			timeLeftRibbon.gameObject.SetActive(value: true);
			// updateTime is called right away so the ribbon shows a time at once instead of after
			// the first second.
			updateTimer = 1f;
			updateTime();
		}
		if (specialIconName != null && specialIconName.Length > 0)
		{
			specialIcon.gameObject.SetActive(value: true);
			Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, specialIconName);
		}
		// Side tiles are darkened whatever their lock state, and OnTapped ignores them.
		if (_isSide)
		{
			blackOut.gameObject.SetActive(value: true);
		}
		TutorialElement tutorialElement = gameObject.GetComponent<TutorialElement>();
		if (tutorialElement != null && storeData != null)
		{
			// This ID is what TutorialArrowPrompt.Prompt searches for when pointing at a given
			// store item.
			tutorialElement.ElementID = "storeItem." + storeData.ItemID;
		}
	}

	private void updateTime()
	{
		// Remaining seconds, truncated toward zero by the cast: 3725.9 left gives 3725, and -0.5
		// becomes 0, so the tile is hidden only from a full second past endTime.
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

	/// <summary>
	/// Callback from LoadCachedSprite. The sprite is parented under image, so the child-destroy
	/// loop in the next UpdateElement removes it. Thresholds are lower than for ItemImage: 260 by
	/// 150 fails 320/200 but 150 &gt; 140 gives 0.75.
	/// </summary>
	private void ImageLoaded(GameObject sprite)
	{
		sprite.transform.parent = image.transform;
		sprite.transform.localPosition = Vector3.zero;
		tk2dSprite webSprite = sprite.GetComponent<tk2dSprite>();
		Bounds bounds = webSprite.GetBounds();
		if (bounds.size.x > 320f || bounds.size.y > 200f)
		{
			webSprite.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		else if (bounds.size.x > 250f || bounds.size.y > 140f)
		{
			webSprite.scale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}

	public override void OnTapped()
	{
		if (_isSide)
		{
			return;
		}
		// War bond entries go out as a message; items with a positive ItemID are bought through
		// the controller, and the rest open the war bond purchase.
		if (isWarBondPackage)
		{
			Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
		}
		else if (storeData.ItemID > 0)
		{
			storeController.BuyStoreItem(storeData.ItemID);
		}
		else
		{
			storeController.AddWarBondsTapped();
		}
		// The tween's target is the scale from before the 1.08 bump below, so the tile pops up by
		// 8% and shrinks back over 0.1 s; bumping first would make the larger size the target.
		Hashtable args = new Hashtable();
		args.Add("scale", transform.localScale);
		args.Add("time", 0.1);
		iTween.ScaleTo(gameObject, args);
		transform.localScale *= 1.08f;
	}
}
