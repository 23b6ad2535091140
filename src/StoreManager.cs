using System;
using System.Collections.Generic;

/// <summary>
/// The store's items and prices, purchases with credits and Volt Coins, and the store-side unit
/// and fusion calls.
/// </summary>
public class StoreManager : GameManager
{
	/// <summary>
	/// The cost types sent with a purchase.
	/// </summary>
	private const int COST_TYPE_GOLD = 0;
	private const int COST_TYPE_WAR_BONDS = 1;

	public List<ServiceStoreItemData> StoreItems { get; private set; }

	/// <summary>
	/// The featured item, or null when the server features none.
	/// </summary>
	public ServiceStoreItemData StoreBanner { get; private set; }

	/// <summary>
	/// Price curves sent by the server: credits bought with Volt Coins (SC_*) and rushing a timer
	/// (HC_*: free seconds, Volt Coins per hour and the exponent on hours).
	/// </summary>
	public float SC_BASE { get; set; }
	public float SC_EXP { get; set; }
	public float HC_FREE { get; set; }
	public float HC_PER_HOUR { get; set; }
	public float HC_EXP { get; set; }

	public StoreManager()
	{
		StoreItems = new List<ServiceStoreItemData>();
	}

	public void Refresh()
	{
		StartCoroutine(Service.GetStoreData(OnStoreDataRetrieved));
	}

	public void OnStoreDataRetrieved(APIResponse response)
	{
		if (response.StoreItems != null)
		{
			StoreItems = response.StoreItems;
			StoreBanner = response.StoreBanner;
			Messenger.Broadcast("STORE_ITEMS_UPDATED");
		}
	}

	public ServiceStoreItemData GetStoreItem(int itemID)
	{
		return StoreItems.Find(item => item.ItemID == itemID);
	}

	public void removeItem(ServiceStoreItemData item)
	{
		StoreItems.Remove(item);
	}

	public void BuyStoreItem(ServiceStoreItemData item)
	{
		int costType = item.UsesWarBonds ? COST_TYPE_WAR_BONDS : COST_TYPE_GOLD;
		StartCoroutine(Service.BuyStoreItem(item.ItemID, item.Cost, costType, OnItemBought));
	}

	/// <summary>
	/// The store screen reads the outcome as a BuyResponse.
	/// </summary>
	private void OnItemBought(APIResponse response)
	{
		BuyResponse purchase = new BuyResponse();
		purchase.Response = response.Response;
		purchase.userData = response.userData;
		purchase.NewCards = response.NewCards ?? new List<ServiceCardData>();
		purchase.StoreItems = response.StoreItems;
		purchase.StoreBanner = response.StoreBanner;
		Messenger<BuyResponse>.Broadcast("STORE_PURCHASE", purchase);
	}

	/// <summary>
	/// Asks for the missing credits when the player is short.
	/// </summary>
	public bool canAffordCoins(int gold)
	{
		if (Managers.Player.Gold >= gold)
		{
			return true;
		}
		Messenger<int>.Broadcast("SOFT_CURRENCY_REQUESTED", gold - Managers.Player.Gold);
		return false;
	}

	/// <summary>
	/// Volt Coins for that many credits: SC_BASE * coins^SC_EXP, rounded up.
	/// </summary>
	public int getResourceCost(int coins)
	{
		return (int)Math.Ceiling(SC_BASE * Math.Pow(coins, SC_EXP));
	}

	/// <summary>
	/// Volt Coins to finish a timer now: free for the last HC_FREE seconds, otherwise
	/// HC_PER_HOUR * hours^HC_EXP, rounded up.
	/// </summary>
	public int getSpeedUpCost(int seconds)
	{
		if (seconds <= HC_FREE)
		{
			return 0;
		}
		return (int)Math.Ceiling(HC_PER_HOUR * Math.Pow(seconds / 3600.0, HC_EXP));
	}

	/// <summary>
	/// Credits for Volt Coins; the reply's user data reaches the player as the reply is read.
	/// </summary>
	public void buyCoins(int amount)
	{
		StartCoroutine(Service.buyCoins(amount, OnStoreDataRetrieved));
	}

	public void SalvageCard(int unitIndex)
	{
		StartCoroutine(Service.SalvageCard(unitIndex, OnStoreUpdated));
	}

	public void UpgradeCard(int unitIndex)
	{
		StartCoroutine(Service.UpgradeCard(unitIndex, OnStoreUpdated));
	}

	public void rushForging()
	{
		StartCoroutine(Service.rushForging(OnStoreUpdated));
	}

	public void updateForge()
	{
		StartCoroutine(Service.updateForge(OnStoreUpdated));
	}

	/// <summary>
	/// Collects the forge's fusion once its time is up.
	/// </summary>
	public void checkForForgeItem()
	{
		ServiceUserTaskData tasks = Managers.Player.taskData;
		if (tasks != null && tasks.ForgeItem > 0 && tasks.ForgeEndTime <= DorvaDex.AbstractManagers.GameTime.seconds)
		{
			updateForge();
		}
	}

	/// <summary>
	/// Reading the reply applies it (user, units, tasks, new units, timers); a refusal is shown.
	/// </summary>
	private void OnStoreUpdated(APIResponse response)
	{
		if (!response.Response.Result)
		{
			Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
		}
	}
}
