using System.Collections.Generic;

/// <summary>
/// Real-money Volt Coin packs and bundles: the packs come from the game server, the payment from the app store, and
/// the server verifies the store's receipt before it gives what was bought.
/// </summary>
public class IAPManager : GameManager
{
	/// <summary>
	/// The store the packs are sold in, as the store items name their bundles.
	/// </summary>
	private const string PLATFORM = "google";

	public bool CanMakePayments { get { return AppStoreBilling.CanMakePayments; } }
	public bool IsTransactionPending { get; private set; }
	public List<WarBondData> Items { get; private set; }

	public override void Startup()
	{
		Items = new List<WarBondData>();
		_status = TManagerStatus.Started;
	}

	public void RefreshItems()
	{
		StartCoroutine(Service.GetPurchaseIdentifiers(PLATFORM, OnIdentifiersRetrieved));
	}

	private void OnIdentifiersRetrieved(GetPurchaseIdentifiersResponse response)
	{
		Items = new List<WarBondData>();
		foreach (ServicePurchaseIdentifierData identifier in response.Identifiers)
		{
			WarBondData item = new WarBondData();
			item.ProductID = identifier.Identifier;
			item.WarBondAmount = identifier.Warbonds;
			// The display price is in cents.
			item.WarBondCost = (identifier.DisplayPrice / 100f).ToString("$0.00", System.Globalization.CultureInfo.InvariantCulture);
			item.WarBondIcon = identifier.Icon;
			item.Hidden = identifier.Hidden;
			item.Discount = identifier.Discount;
			item.SpecialIcon = identifier.SpecialIcon;
			item.EndTime = identifier.EndTime;
			Items.Add(item);
		}
		Messenger.Broadcast("IAP_ITEMS_UPDATED");
	}

	/// <summary>
	/// Asks the app store for the product; a paid purchase stays pending until the server has verified its receipt.
	/// </summary>
	public void Purchase(string productID)
	{
		AppStoreBilling.Purchase(productID, OnPurchased, OnPurchaseFailed);
	}

	private void OnPurchased(string receipt, string signature)
	{
		IsTransactionPending = true;
		StartCoroutine(Service.VerifyPurchase(PLATFORM, receipt, signature, OnPurchaseVerified));
	}

	private void OnPurchaseVerified(VerifyPurchaseResponse response)
	{
		IsTransactionPending = false;
		if (response.Response.Result)
		{
			Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
		}
		else
		{
			OnPurchaseFailed(response.Response.ResultMessage);
		}
	}

	private void OnPurchaseFailed(string message)
	{
		Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", message);
	}

	public void Reset()
	{
		IsTransactionPending = false;
	}

	/// <summary>
	/// The display price of the pack sold as this bundle, or "" when there is none.
	/// </summary>
	public string getBundleCost(string bundle)
	{
		foreach (WarBondData item in Items)
		{
			if (item.ProductID == bundle)
			{
				return item.WarBondCost;
			}
		}
		return string.Empty;
	}
}
