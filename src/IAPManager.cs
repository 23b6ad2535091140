using System.Collections.Generic;

/// <summary>
/// Real-money Volt Coin packs. No store billing is available here, so there are no packs and no
/// purchase goes through.
/// </summary>
public class IAPManager : GameManager
{
	public bool CanMakePayments { get { return false; } }
	public bool IsTransactionPending { get; private set; }
	public List<WarBondData> Items { get; private set; }

	public override void Startup()
	{
		Items = new List<WarBondData>();
		_status = TManagerStatus.Started;
	}

	public void RefreshItems()
	{
		Messenger.Broadcast("IAP_ITEMS_UPDATED");
	}

	public void Purchase(string productID)
	{
		Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "In-app purchases are not enabled on this device.");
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
