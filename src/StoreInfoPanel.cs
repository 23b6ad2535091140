/*
 * Shows the details of one ServiceStoreItemData in a panel and buys it when confirmed. Refresh
 * sets price, text, bonus labels and the contents grid, then lays out up to two bonus thumbnails
 * in the slots or falls back to a picture. The item kept by Refresh is what YesTapped buys and
 * what onUnitTapped looks up, so Refresh must run first.
 */
using UnityEngine;

public class StoreInfoPanel : MonoBehaviour
{
	public tk2dTextMesh PriceText;

	public tk2dSprite PriceIcon;

	public tk2dTextMesh NameLabel;

	public tk2dTextMesh DetailLabel;

	public tk2dSprite itemImage;

	public UnitInfoThumbnail itemUnit;

	public EquipmentThumbnail itemThumbnail;

	public GameObject contentsPanel;

	public UnitGrid contentsGrid;

	public HomeBaseController baseController;

	public tk2dTextMesh hcLabel;

	public tk2dTextMesh scrapLabel;

	public Transform centerSlot;

	public Transform leftSlot;

	public Transform rightSlot;

	protected ServiceStoreItemData item;

	public StoreController _controller;

	protected ServiceCardData unit;

	public void Refresh(ServiceStoreItemData item)
	{
		this.item = item;
		// War bond items show WarBondCost with the hard currency icon, others Cost with the soft
		// one; a Bundle replaces both with the IAP price and no icon, so the text is centred
		// instead of right-aligned beside the icon.
		int price = (item.UsesWarBonds ? item.WarBondCost : item.Cost);
		string priceText = string.Empty + price;
		string spriteName = (item.UsesWarBonds ? "icon_currency_hard" : "icon_currency_soft");
		if (!string.IsNullOrEmpty(item.Bundle))
		{
			priceText = Managers.IAP.getBundleCost(item.Bundle);
			spriteName = string.Empty;
		}
		NameLabel.text = item.Name;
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
		if (item.UnitSetDescription != null)
		{
			contentsPanel.SetActive(value: true);
			contentsGrid.LoadUnits(item.UnitSetDescription);
		}
		else
		{
			contentsPanel.SetActive(value: false);
		}
		// Counts the unit and equipment bonuses, from 0 to 2; either one hides the plain picture.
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
		// With two bonuses they sit left and right; with one both thumbnails go to the centre
		// slot, where only the active one shows.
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
		else
		{
			if (!string.IsNullOrEmpty(item.Picture))
			{
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, item.Picture);
			}
			// Checked after Picture, so a web picture wins: the sprite becomes a black pixel until
			// ImageLoaded adds the loaded sprite as a child.
			if (!string.IsNullOrEmpty(item.WebPicture))
			{
				Managers.Sprite.SwapSprite(itemImage, TSprite.UI, "black_pixel");
				Managers.Sprite.LoadCachedSprite(item.WebPicture, ImageLoaded, loadFailureImage: true);
			}
		}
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
	}

	public void YesTapped()
	{
		Managers.Store.BuyStoreItem(item);
	}

	public void NoTapped()
	{
	}

	public void onUnitTapped()
	{
		// unit is assigned only by Refresh, for items with a UnitID above zero.
		if (unit != null)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenUnit(item.UnitID);
		}
	}
}
