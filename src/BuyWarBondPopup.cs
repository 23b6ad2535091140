/*
 * Store popup for buying war bonds through in-app purchases, driven by Messenger events that are
 * added in Awake and removed in OnDestroy. When the store grid is ready, it either clears a
 * pending transaction or fetches or shows the items. Tapping an item starts one purchase and shows
 * the spinning gears. Success and failure both close the popup, which unlocks it. Resuming from a
 * pause with a transaction still pending waits two seconds before resetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyWarBondPopup : Popup
{
	public StoreGrid storeGrid;
	public AudioClip SuccessSound;
	public AudioClip FailureSound;
	public SpinningGears Gears;
	
	protected WarBondData _selectedItem;
	protected int _minWarBondsNeeded;
	/// <summary>
	/// Set once an item is chosen, so further taps are ignored until ClosePopup clears it.
	/// </summary>
	protected bool _uiLocked = false;
	public int SuggestedWarbonds = 220;

    #region Core Methods

    protected override void Awake()
	{
		base.Awake();
		
		Messenger<WarBondData>.AddListener("STORE_WB_ITEM_SELECTED", OnItemSelected);
		Messenger.AddListener("IAP_ITEMS_UPDATED", OnItemsRefreshed);
		Messenger.AddListener("IAP_PURCHASE_SUCCESS", OnPurchaseSuccess);
		Messenger<string>.AddListener("IAP_PURCHASE_FAILED", OnPurchaseFailed);
		Messenger.AddListener("STORE_GRID_READY", OnStoreGridReady);

		Gears.gameObject.SetActive(false);

	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		Messenger<WarBondData>.RemoveListener("STORE_WB_ITEM_SELECTED", OnItemSelected);
		Messenger.RemoveListener("IAP_ITEMS_UPDATED", OnItemsRefreshed);
		Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", OnPurchaseSuccess);
		Messenger<string>.RemoveListener("IAP_PURCHASE_FAILED", OnPurchaseFailed);
		Messenger.RemoveListener("STORE_GRID_READY", OnStoreGridReady);
	}
	
	public override void OpenPopup()
	{
		base.OpenPopup();
		Managers.Analytics.logCortexEvent("openPaymentBox","", "");
		
		// The check runs after base.OpenPopup, so the popup opens and is closed again at once when
		// payments are off.
		if (!Managers.IAP.CanMakePayments)
		{
			ClosePopup();
			Managers.ScreenMgr.Say("In-app purchases are not enabled on this device.");
			return;
		}
	}
	
	private void OnStoreGridReady()
	{
		// Reset any abandoned transactions
		if(Managers.IAP.IsTransactionPending)
		{
			Debug.Log("wb popup clearing out abandoned transaction");
			ShowWaiting();
			// Returns without showing any items and leaves the gears on.
			Managers.IAP.Reset();
			return;
		}
		
		// Otherwise, refresh items in the popup, or show them if they're already grabbed.
		if(Managers.IAP.Items == null || Managers.IAP.Items.Count == 0)
		{
			// With no cached items, a fetch starts with the gears showing, and OnItemsRefreshed,
			// subscribed to IAP_ITEMS_UPDATED, displays them later.
			RefreshItems();
		}
		else
		{
			OnItemsRefreshed();
		}

	}

	public void OpenPopup(int minWarBondsNeeded)
	{
		_minWarBondsNeeded = minWarBondsNeeded;
		OpenPopup();
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
		Managers.Audio.PlaySound(CloseTappedSound);

		_uiLocked = false;
	}
	
	private void RefreshItems()
	{
		ShowWaiting();
		Managers.IAP.RefreshItems();
	}

	private void OnItemsRefreshed()
	{
		if(Managers.IAP.Items == null || Managers.IAP.Items.Count == 0)
		{
			return;
		}
		
		DisplayItems(Managers.IAP.Items);
		HideWaiting();
	}
	
	private void DisplayItems(List<WarBondData> items)
	{
		Debug.Log("displaying items..." + items.Count);
		
		List<DorvaDex.Data.DataObject> _displayData = new List<DorvaDex.Data.DataObject>();

		foreach(WarBondData datum in items) {
			// Only items whose Hidden value is zero or negative reach the grid, so an item with
			// Hidden 1 is skipped.
			if(datum.Hidden <= 0) { 
				_displayData.Add(datum);
			}
		}
		
		Debug.Log("store grid setting items..." + _displayData.Count);
		storeGrid.SetData(_displayData);
	}
	
	protected void SelectMinAmountNeeded()
	{
	}

	// war bond item selected event
	private void OnItemSelected(WarBondData item)
	{
		if(_uiLocked)
		{
			Debug.Log("wb item already selected!");
			return;
		}
		Debug.Log("wb popup: onitemselected");
		_selectedItem = item;
		// BuyTapped still sees _uiLocked as false here, so the purchase starts; locking afterwards
		// blocks any later selection.
		BuyTapped();
		_uiLocked = true;
	}

	public void BuyTapped()
	{
		Debug.Log("wb popup: buytapped");
		
		// A direct call while locked does nothing, so one selection starts at most one purchase
		// until ClosePopup runs.
		if(_uiLocked)
		{
			return;
		}
		Managers.Audio.PlaySound(ButtonTappedSound);
		ShowWaiting();
		Managers.IAP.Purchase(_selectedItem.ProductID);
	}

	private void OnPurchaseSuccess()
	{
		Managers.Initialization.Refresh();
		
		ClosePopup();

	}

	private void OnPurchaseFailed(string message)
	{
		ClosePopup();
	}
	
	private void ShowWaiting()
	{
		// Enable gears
		Gears.gameObject.SetActive(true);
	}
	
	private void HideWaiting()
	{
		// Disable gears
		Gears.gameObject.SetActive(false);
	}

	// pausing during transaction failsafe
	private void OnApplicationPause(bool paused)
	{
		Debug.Log("wb popup paused: " + paused);
		// Only resuming (paused is false) with a purchase still pending starts the check.
		if(!paused && Managers.IAP.IsTransactionPending)
		{
			StartCoroutine(WaitForTransactionResult());
		}
	}
	
	private IEnumerator WaitForTransactionResult()
	{
		Debug.Log("wb popup waiting for transaction result");
		
		yield return new WaitForSeconds(2);
		
		// If the purchase is still pending after the wait, the IAP manager is reset and the popup
		// closes, which also clears the lock.
		if(Managers.IAP.IsTransactionPending)
		{
			Debug.Log("wb popup resetting IAP Manager and closing popup");
			Managers.IAP.Reset();
			ClosePopup();
		}
	}
    #endregion
}
