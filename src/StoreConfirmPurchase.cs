/*
 * Asks the player to confirm a purchase, showing a title, a description and one price with its
 * currency icon. Confirming closes the popup and has the controller buy its last chosen item
 * without another confirmation; declining only closes the popup.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreConfirmPurchase : Popup
{
	public tk2dTextMesh PriceText;
	
	public tk2dTextMesh TitleLabel;
	
	public tk2dTextMesh DetailLabel;
	
	public tk2dSprite PriceIcon;
	protected StoreController _controller;
	
	private void Start()
	{
	}
	
	public void OpenPopup(StoreController controller, string name, string desc, int goldPrice, int warBondPrice)
	{
		this._controller = controller;
		this.TitleLabel.text = name;
		this.DetailLabel.text = desc;
		// The gold price wins when both prices are positive. With gold at 0, the war bond price
		// and icon are shown even if that price is also 0.
		if (goldPrice > 0)
		{
			this.PriceIcon.spriteId = this.PriceIcon.GetSpriteIdByName("icon_gold");
			this.PriceText.text = goldPrice.ToString();
		}
		else
		{
			this.PriceIcon.spriteId = this.PriceIcon.GetSpriteIdByName("icon_warbond");
			this.PriceText.text = warBondPrice.ToString();
		}
		base.OpenPopup();
		Managers.Tutorial.SendEvent("confirmPopup", "1");
	}
	
	public void YesTapped()
	{
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
		this._controller.BuyAgain();
	}
	
	public void NoTapped()
	{
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
	}
}
