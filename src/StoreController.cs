/*
 * Coordinates the store screen. It turns the store manager's items into sorted display rows, sends
 * a chosen item to a confirmation popup, an in-app purchase or a direct buy, and reacts to
 * purchase results and to requests for more currency. It talks to other parts through Messenger:
 * it listens for purchase, item-update, new-unit and currency-request messages, and after
 * rebuilding its rows it broadcasts STORE_ITEMS_REFRESHED for the grids. The last chosen item is
 * kept so the confirm, gacha and new-unit popups can repeat or clear it. A five-second timer polls
 * the store manager for forge items.
 */
using System;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Controller")]
public class StoreController : MonoBehaviour
{
	public const string SOFT_CURRENCY_NAME = "Credits";
	public const string HARD_CURRENCY_NAME = "Volt Coins";
	
	public StoreBanner storeBanner;
	
	public NewUnitPopup newUnitsPopup;
	
	public StoreInfoPopup storeInfoPopup;
	
	public GachaPopup gachaPopup;
	
	public BuyWarBondPopup WarBondPopup;
	
	public BuyCoinsPopup buyCoinsPopup;
	
	public AudioClip ButtonTapSound;
	
	public StoreConfirmPurchase ConfirmPurchase;
	
	public tk2dTextMesh cardCountLabel;
	
	public tk2dTextMesh wbLabel;
	
	protected LocalTimer storeTimer;
	protected ServiceStoreItemData _lastPromoItem;
	protected List<DorvaDex.Data.DataObject> items;
	
	private void Awake()
	{
		// Listeners are added here and removed in OnDestroy with the same method groups, so each
		// pair must be changed together.
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.AddListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		Messenger<List<ServiceCardData>>.AddListener("NEW_UNITS_RECEIVED", this.onNewUnitsReceived);
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", this.onWarBondsNeeded);
		Messenger<int>.AddListener("SOFT_CURRENCY_REQUESTED", this.AddResources);
		// Rows are built once from whatever the store holds now, before the refreshes requested
		// below.
		this.OnItemsUpdated();
		Managers.IAP.RefreshItems();
		Managers.Store.Refresh();
	}
	
	private void Start()
	{
		Managers.Tutorial.SendEvent("nav", "store");
		Managers.Tutorial.SendEvent("inCombat", "0");
		this.storeTimer = this.gameObject.AddComponent<LocalTimer>();
		this.storeTimer.Interval = 5f;
		this.storeTimer.NotifyMethod = "checkForForgeItem";
		this.storeTimer.StartTimer();
	}
	
	private void OnDestroy()
	{
		Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.RemoveListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		Messenger<List<ServiceCardData>>.RemoveListener("NEW_UNITS_RECEIVED", this.onNewUnitsReceived);
		Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", this.onWarBondsNeeded);
		Messenger<int>.RemoveListener("SOFT_CURRENCY_REQUESTED", this.AddResources);
	}
	
	private void OnPurchase(BuyResponse response)
	{
		if (response.Response.Result)
		{
			Debug.Log("buy success, with message: " + response.Response.ResultMessage);
			this.OnSuccessPromoItem(response);
		}
		else
		{
			Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
		}
	}
	
	protected void OnSuccessPack(BuyResponse response)
	{
		// Cards are built from the response. An empty result only shows a message, and any store
		// items in the response are handed to the store manager.
		List<Card> cards = Managers.Card.BuildFromCardData(response.NewCards, true);
		string picture = this._lastPromoItem?.Picture;
		if (cards.Count == 0)
		{
			Managers.ScreenMgr.Say("Purchase did not return any cards.");
		}
		if (response.StoreItems != null)
		{
			Managers.Store.OnStoreDataRetrieved(response);
		}
	}
	
	protected void OnSuccessPromoItem(BuyResponse response)
	{
		this.OnSuccessPack(response);
	}
	
	private void OnItemsUpdated()
	{
		this.items = new List<DorvaDex.Data.DataObject>();
		// The first row is always a fixed entry for getting Volt Coins, with an empty cost and
		// icon. Its FactoryLevelReq and ItemID keep their default of 0, so it sorts ahead of rows
		// with positive values.
		StoreData item = new StoreData();
		item.ItemTitle = "Get Volt Coins";
		item.ItemImage = "voltcoin_package_5";
		item.Cost = string.Empty;
		item.CostIcon = string.Empty;
		this.items.Add(item);
		foreach (ServiceStoreItemData current in Managers.Store.StoreItems)
		{
			item = new StoreData();
			item.ItemTitle = current.Name;
			// Only one image source is set, checked in this order: animation, web picture, mesh,
			// then static picture.
			if (!string.IsNullOrEmpty(current.AnimPicture))
			{
				item.AnimImage = current.AnimPicture;
			}
			else if (!string.IsNullOrEmpty(current.WebPicture))
			{
				item.WebImage = current.WebPicture;
			}
			else if (!string.IsNullOrEmpty(current.MeshName))
			{
				item.MeshName = current.MeshName;
			}
			else
			{
				item.ItemImage = current.Picture;
			}
			// Gold cost wins over war bonds, which win over a bundle price. GoldCost is formatted
			// with group separators, for example 12500 becomes 12,500 under the soft currency
			// icon. An item with none of the three keeps a null cost.
			if (current.GoldCost > 0)
			{
				item.Cost = string.Empty + current.GoldCost.ToString("n0");
				item.CostIcon = "icon_currency_soft";
			}
			else if (current.WarBondCost > 0)
			{
				item.Cost = string.Empty + current.WarBondCost;
				item.CostIcon = "icon_currency_hard";
			}
			else if (!string.IsNullOrEmpty(current.Bundle))
			{
				item.Cost = string.Empty + Managers.IAP.getBundleCost(current.Bundle);
				item.CostIcon = string.Empty;
			}
			item.FactoryLevelReq = current.FactoryLevelReq;
			item.ItemID = current.ItemID;
			item.DiscountString = current.Discount;
			item.EndTime = current.EndTime;
			item.Bundle = current.Bundle;
			this.items.Add(item);
		}
		// Rows sort by FactoryLevelReq and then by ItemID, both ascending; for example, (level 2,
		// ID 5) comes after (level 1, ID 9).
		this.items.Sort(delegate(DorvaDex.Data.DataObject a, DorvaDex.Data.DataObject b)
		{
			int upgradeLevel = Managers.Upgrade.getUpgradeLevel(1);
			StoreData first = (StoreData)a;
			StoreData second = (StoreData)b;
			if (first.FactoryLevelReq > second.FactoryLevelReq)
			{
				return 1;
			}
			if (first.FactoryLevelReq < second.FactoryLevelReq)
			{
				return -1;
			}
			if (first.ItemID > second.ItemID)
			{
				return 1;
			}
			if (first.ItemID < second.ItemID)
			{
				return -1;
			}
			return 0;
		});
		// The banner is shown only when the store manager has a banner item.
		this.storeBanner.gameObject.SetActive(Managers.Store.StoreBanner != null);
		if (Managers.Store.StoreBanner != null)
		{
			this.storeBanner.UpdateElement(Managers.Store.StoreBanner);
		}
		Messenger.Broadcast("STORE_ITEMS_REFRESHED");
	}
	
	public List<DorvaDex.Data.DataObject> getStoreItems()
	{
		return this.items;
	}
	
	public void AddWarBondsTapped()
	{
		Managers.Audio.PlaySound(this.ButtonTapSound);
		this.AddWarBonds(0);
	}
	
	protected void AddWarBonds(int minWarBondsNeeded)
	{
		minWarBondsNeeded -= Managers.Player.WarBonds;
		Managers.ScreenMgr.Open(this.WarBondPopup);
	}
	
	protected void AddResources(int amount)
	{
		Managers.ScreenMgr.Open(this.buyCoinsPopup);
		this.buyCoinsPopup.Refresh(amount);
	}
	
	public void BuyStoreItem(int itemID)
	{
		ServiceStoreItemData storeItem = Managers.Store.GetStoreItem(itemID);
		if (storeItem != null)
		{
			// Items paid with war bonds or by bundle go through a confirmation popup first, while
			// gold items are bought straight away.
			this.BuyStoreItem(storeItem, storeItem.UsesWarBonds || !string.IsNullOrEmpty(storeItem.Bundle));
		}
	}
	
	public void BuyStoreItem(ServiceStoreItemData item, bool confirm)
	{
		// The item is recorded before any branch runs, so BuyAgain and the gacha and new-unit
		// popups see it even when the buy stops for lack of funds.
		this._lastPromoItem = item;
		if (confirm)
		{
			if (item.gachaData == null)
			{
				this.storeInfoPopup.OpenPopup(this, item);
			}
			else
			{
				this.gachaPopup.OpenPopup(this, item);
			}
		}
		else if (item.Bundle != null && item.Bundle.Length > 0)
		{
			// A bundle goes to the in-app purchase system and is removed from the local list at
			// once, then the rows are rebuilt.
			Managers.IAP.Purchase(item.Bundle);
			Managers.Store.removeItem(item);
			this.OnItemsUpdated();
			return;
		}
		else
		{
			// Example: a cost of 50 with 30 war bonds fails VerifyFunds, so the war bond popup
			// opens instead of the item being bought.
			if (item.UsesWarBonds && !this.VerifyFunds(item.Cost))
			{
				this.AddWarBonds(item.Cost);
				return;
			}
			// The store manager checks whether the player can afford the gold cost; if not, the
			// method just returns.
			if (!item.UsesWarBonds && !Managers.Store.canAffordCoins(item.GoldCost))
			{
				return;
			}
			Managers.Store.BuyStoreItem(item);
		}
	}
	
	public void onWarBondsNeeded(int wbNeeded)
	{
		this.AddWarBonds(wbNeeded);
	}
	
	public void BuyAgain()
	{
		if (this._lastPromoItem != null)
		{
			this.BuyStoreItem(this._lastPromoItem, false);
		}
	}
	
	public void clearLastItem()
	{
		this._lastPromoItem = null;
	}
	
	public ServiceStoreItemData getLastItem()
	{
		return this._lastPromoItem;
	}
	
	protected bool VerifyFunds(int warBondPrice)
	{
		return Managers.Player.WarBonds >= warBondPrice;
	}
	
	public void onNewUnitsReceived(List<ServiceCardData> newUnits)
	{
		// Only the first received unit is shown, so the list must hold at least one entry.
		this.newUnitsPopup.OpenPopupWithCard(newUnits[0]);
	}
	
	public void checkForForgeItem()
	{
		Managers.Store.checkForForgeItem();
	}
}
