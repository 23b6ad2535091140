/*
 * Confirm-purchase popup for one ServiceStoreItemData: OpenPopup with a controller and item fills
 * the price, text, bonus labels and picture, then shows the popup and sends a tutorial event. Its
 * picture is chosen like the store panel's, with a spinning crate mesh as an extra choice when
 * there is no bonus. YesTapped closes the popup and asks the stored controller to BuyAgain;
 * NoTapped only closes it.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreInfoPopup : Popup
{
	public tk2dTextMesh PriceText;

	public tk2dSprite PriceIcon;

	public tk2dTextMesh DetailLabel;

	public tk2dSprite itemImage;

	public UnitInfoThumbnail itemUnit;

	public EquipmentThumbnail itemThumbnail;

	public HomeBaseController baseController;

	public tk2dTextMesh hcLabel;

	public tk2dTextMesh scrapLabel;

	public Transform centerSlot;

	public Transform leftSlot;

	public Transform rightSlot;

	public Transform unitTransform;

	protected ServiceStoreItemData item;

	protected StoreController _controller;

	protected ServiceCardData unit;

	/// <summary>
	/// Crate taken from the mesh pool for the current item; it is returned on the next OpenPopup.
	/// </summary>
	private GameObject mesh;

	private void Start()
	{
		base.Start();
	}

	public void OpenPopup(StoreController controller, ServiceStoreItemData item)
	{
		this.item = item;
		_controller = controller;
		// Same price rules as the panel: WarBondCost with the hard currency icon, Cost with the
		// soft one, or the IAP bundle price with no icon.
		int price = (item.UsesWarBonds ? item.WarBondCost : item.Cost);
		string priceText = string.Empty + price;
		string spriteName = (item.UsesWarBonds ? "icon_currency_hard" : "icon_currency_soft");
		if (!string.IsNullOrEmpty(item.Bundle))
		{
			priceText = Managers.IAP.getBundleCost(item.Bundle);
			spriteName = string.Empty;
		}
		setTitle(item.Name);
		DetailLabel.text = item.Desc;
		PriceText.text = priceText;
		if (!string.IsNullOrEmpty(spriteName))
		{
			Managers.Sprite.SwapSprite(PriceIcon, TSprite.UI, spriteName);
			PriceIcon.gameObject.SetActive(value: true);
			PriceText.anchor = TextAnchor.MiddleRight;
		}
		else
		{
			PriceIcon.gameObject.SetActive(value: false);
			PriceText.anchor = TextAnchor.MiddleCenter;
			// An empty bundle price leaves the button reading Buy.
			if (string.IsNullOrEmpty(priceText))
			{
				PriceText.text = "Buy";
			}
		}
		hcLabel.gameObject.SetActive(value: false);
		scrapLabel.gameObject.SetActive(value: false);
		if (item.HardCurrencyBonus > 0)
		{
			hcLabel.gameObject.SetActive(value: true);
			hcLabel.text = string.Empty + item.HardCurrencyBonus;
		}
		if (item.ScrapBonus > 0)
		{
			scrapLabel.gameObject.SetActive(value: true);
			scrapLabel.text = string.Empty + item.ScrapBonus;
		}
		int bonusCount = 0;
		itemUnit.gameObject.SetActive(value: false);
		itemThumbnail.gameObject.SetActive(value: false);
		itemImage.gameObject.SetActive(value: true);
		if (item.UnitID > 0)
		{
			itemUnit.gameObject.SetActive(value: true);
			itemImage.gameObject.SetActive(value: false);
			unit = new ServiceCardData(item.UnitID);
			unit.Level = item.UnitLevel;
			itemUnit.LoadCard(unit);
			bonusCount++;
		}
		if (item.ItemBonus > 0)
		{
			itemThumbnail.gameObject.SetActive(value: true);
			itemImage.gameObject.SetActive(value: false);
			itemThumbnail.Load(item.ItemBonus);
			bonusCount++;
		}
		// The crate from the previous opening is hidden and released before the new layout is
		// chosen, so a reopened popup does not keep the old crate.
		if (mesh != null)
		{
			mesh.gameObject.SetActive(value: false);
			Managers.meshPool.releaseMesh(mesh);
			mesh = null;
		}
		// Order of choice: two bonuses side by side, one bonus centred, a crate mesh, then Picture
		// or WebPicture.
		if (bonusCount == 2)
		{
			setBonusParent(itemUnit.gameObject, leftSlot);
			setBonusParent(itemThumbnail.gameObject, rightSlot);
		}
		else if (bonusCount == 1)
		{
			setBonusParent(itemUnit.gameObject, centerSlot);
			setBonusParent(itemThumbnail.gameObject, centerSlot);
		}
		else if (!string.IsNullOrEmpty(item.MeshName))
		{
			mesh = Managers.meshPool.getMesh("crate/" + item.MeshName, "crate/T1_crate");
			mesh.transform.parent = unitTransform;
			mesh.transform.localScale = Vector3.one;
			mesh.transform.localPosition = Vector3.zero;
			mesh.transform.localRotation = Quaternion.identity;
			(mesh.GetComponent<Rotate>() ?? mesh.AddComponent<Rotate>()).enabled = true;
			itemImage.gameObject.SetActive(value: false);
		}
		else
		{
			if (!string.IsNullOrEmpty(item.Picture))
			{
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, item.Picture);
			}
			if (!string.IsNullOrEmpty(item.WebPicture))
			{
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, "black_pixel");
				Managers.Sprite.LoadCachedSprite(item.WebPicture, ImageLoaded, loadFailureImage: true);
			}
		}
		// The base OpenPopup runs only after all fields are set, followed by the confirmPopup
		// tutorial event.
		OpenPopup();
		Managers.Tutorial.SendEvent("confirmPopup", "1");
	}

	private void setBonusParent(GameObject bonus, Transform parent)
	{
		bonus.transform.parent = parent;
		bonus.transform.localPosition = Vector3.zero;
	}

	private void ImageLoaded(GameObject sprite)
	{
		sprite.transform.parent = itemImage.transform;
		sprite.transform.localPosition = Vector3.zero;
		tk2dSprite webSprite = sprite.GetComponent<tk2dSprite>();
		Bounds bounds = webSprite.GetBounds();
		// Shrinks large web sprites: 330 by 100 is over 320 wide and gets 0.5; 200 by 160 passes
		// the first test but 160 > 140 gives 0.75.
		if (bounds.size.x > 320f || bounds.size.y > 200f)
		{
			webSprite.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		else if (bounds.size.x > 250f || bounds.size.y > 140f)
		{
			webSprite.scale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}

	public void YesTapped()
	{
		ClosePopup();
		// The popup is closed before BuyAgain is called on the controller given to OpenPopup.
		_controller.BuyAgain();
	}

	public void NoTapped()
	{
		ClosePopup();
	}

	public void onUnitTapped()
	{
		if (unit != null)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenUnit(item.UnitID);
		}
	}
}
