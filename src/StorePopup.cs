/*
 * Store popup that lists the controller's store items in a SlideGrid and keeps one item selected,
 * shown in the info panel. selectedItem is read back by each StoreItemBox to draw its selected
 * frame.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Popup")]
public class StorePopup : Popup
{
	public SlideGrid storeGrid;

	public StoreController _controller;

	public HomeBaseController baseController;

	public tk2dTextMesh hardCurrencyLabel;

	public tk2dTextMesh softCurrencyLabel;

	public StoreInfoPanel infoPanel;

	protected int selectedItem;

	protected LocalTimer updateTimer;

	protected int rushCost;

	private void Start()
	{
		base.Start();
	}

	public void OnEnable()
	{
		if (updateTimer == null)
		{
			updateTimer = gameObject.AddComponent<LocalTimer>();
			updateTimer.Interval = 1f;
			updateTimer.NotifyMethod = "onUpdateTime";
		}
		// The listener is added here and removed in OnDisable, so the grid reloads on
		// STORE_ITEMS_REFRESHED only while the popup is enabled.
		Messenger.AddListener("STORE_ITEMS_REFRESHED", onStoreUpdated);
	}

	public void OnDisable()
	{
		if (updateTimer != null)
		{
			updateTimer.StopTimer();
		}
		Messenger.RemoveListener("STORE_ITEMS_REFRESHED", onStoreUpdated);
	}

	private void onStoreUpdated()
	{
		storeGrid.RefreshData(_controller.getStoreItems());
	}

	public override void onShow()
	{
		hardCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;
		softCurrencyLabel.text = string.Empty + Managers.Player.Gold;
		baseController.setHeliVisible(visible: false);
		onStoreUpdated();
	}

	public override void onHide()
	{
		baseController.setHeliVisible(visible: true);
	}

	public void OpenPopup()
	{
		base.OpenPopup();
		Managers.Tutorial.SendEvent("popup", "store", "1");
		Managers.Store.Refresh();
		onStoreUpdated();
		// Opening always starts with item ID 1 selected.
		loadItem(1);
	}

	public int getSelectedItem()
	{
		return selectedItem;
	}

	public void loadItem(int item_id)
	{
		// getSelectedItem returns this value, which StoreItemBox compares with each tile's ItemID.
		selectedItem = item_id;
		ServiceStoreItemData storeItem = Managers.Store.GetStoreItem(item_id);
		infoPanel.Refresh(storeItem);
		storeGrid.ForceUpdate();
	}
}
