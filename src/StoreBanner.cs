/*
 * Renders the store's featured banner: the item's name and picture, a limited-time ribbon when the
 * item has a positive end time, and a discount ribbon when a discount string is present. Tapping
 * the banner buys the shown item by ID through the store controller.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Banner")]
public class StoreBanner : MonoBehaviour
{
	public tk2dTextMesh bannerName;
	
	public tk2dTextMesh discountLabel;
	
	public tk2dTextMesh timeLeftLabel;
	
	public tk2dSprite discountRibbon;
	
	public tk2dSprite timeLeftRibbon;
	
	public tk2dSprite bannerImage;
	
	public StoreController storeController;
	private ServiceStoreItemData storeData;
	private double endTime;
	
	private void Awake()
	{
	}
	
	private void OnDestroy()
	{
	}
	
	public void UpdateElement(ServiceStoreItemData data)
	{
		// Both ribbons are hidden first, so a reused banner drops any ribbon that no longer
		// applies.
		this.timeLeftRibbon.gameObject.SetActive(false);
		this.discountRibbon.gameObject.SetActive(false);
		this.storeData = data;
		this.bannerName.text = string.Empty + this.storeData.Name;
		string discount = this.storeData.Discount;
		this.endTime = this.storeData.EndTime;
		if (this.endTime > 0.0)
		{
			this.timeLeftRibbon.gameObject.SetActive(true);
			this.timeLeftLabel.text = "Limited Time!";
		}
		if (discount != null && discount.Length > 0)
		{
			this.discountRibbon.gameObject.SetActive(true);
			this.discountLabel.text = discount;
		}
		Managers.Sprite.SwapSprite(this.bannerImage, TSprite.UI, data.Picture);
	}
	
	public void OnTapped()
	{
		this.storeController.BuyStoreItem(this.storeData.ItemID);
	}
}
