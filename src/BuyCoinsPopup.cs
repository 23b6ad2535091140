using UnityEngine;

public class BuyCoinsPopup : Popup
{
	public StoreController controller;
	public tk2dTextMesh coinsLabel;
	public tk2dTextMesh costLabel;

	protected int amount;
	protected int cost;

	public void Refresh(int numCoins)
	{
		amount = numCoins;

		coinsLabel.text = "" + numCoins;

		// Caching the price keeps the charge check in onBuyTapped matched to the cost label the
		// player sees.
		cost = Managers.Store.getResourceCost (numCoins);
		costLabel.text = "" + cost;
	}

	public void onBuyTapped()
	{
		if(Managers.Player.WarBonds < cost)
		{
			// Sends only the shortfall, e.g. cost 50 with 30 WarBonds sends 20, and the popup
			// stays open.
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost-Managers.Player.WarBonds);
		}
		else
		{
			Managers.Store.buyCoins(amount);
			ClosePopup();
		}
	}
}
