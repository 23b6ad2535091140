/*
 * Shows a limited-time gacha box for one store item, keyed by its item ID: the grid of its units,
 * a countdown to its end, its cost and the player's premium balance. OpenPopup records the item
 * and the controller, then starts a repeating timer that calls UpdateTime. The STORE_ITEMS_UPDATED
 * message and onShow both re-read the item by ID and refresh the view, and the popup closes itself
 * if the item is no longer in the store. Buying goes back through the controller with no further
 * confirmation.
 */
using DorvaDex.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Gacha Popup")]
public class GachaPopup : Popup
{
	public GachaGrid gachaBox;
	
	public tk2dTextMesh time;
	
	public ProgressBar timeBar;
	
	public tk2dTextMesh cost;
	
	public tk2dTextMesh hardCurrencyLabel;
	
	public float refreshInterval;
	private LocalTimer _timer;
	private int _promoID;
	private ServiceGachaData _gachaData;
	private StoreController _controller;
	private ServiceStoreItemData itemData;
	
	protected override void Awake()
	{
		base.Awake();
		Messenger.AddListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
	}
	
	public override void onShow()
	{
		this.itemData = Managers.Store.GetStoreItem(this._promoID);
		if (this.itemData != null)
		{
			this._gachaData = this.itemData.gachaData;
		}
		this.OnItemsUpdated();
		this.updateGrid();
	}
	
	public void OpenPopup(StoreController controller, ServiceStoreItemData itemData)
	{
		this._promoID = itemData.ItemID;
		this.itemData = Managers.Store.GetStoreItem(this._promoID);
		this._gachaData = this.itemData.gachaData;
		this._controller = controller;
		this.setTitle(this._gachaData.Name);
		// The timer is added once per popup object and reused on later opens, since nothing
		// removes it.
		if (this._timer == null)
		{
			this._timer = this.gameObject.AddComponent<LocalTimer>();
			this._timer.Interval = this.refreshInterval;
			this._timer.NotifyMethod = "UpdateTime";
			this._timer.StartTimer();
		}
		this.UpdateTime();
		base.OpenPopup();
		this.OnItemsUpdated();
	}
	
	private void updateGrid()
	{
		this.gachaBox.RefreshData(DataObject.convertDataList<GachaUnit>(this._gachaData.Cards));
	}
	
	private void UpdateTime()
	{
		// Example: EndTime 7200 and game time 3600 leave 3600 seconds, shown as TimeConcise(3600,
		// 2) followed by " left".
		long secondsLeft = this._gachaData.EndTime - DorvaDex.AbstractManagers.GameTime.seconds;
		if (this.time != null)
		{
			this.time.text = FormatUtils.TimeConcise(secondsLeft, 2) + " left";
		}
	}
	
	public override void ClosePopup()
	{
		// Zeroing the ID makes later OnItemsUpdated calls return at once, so a closed popup
		// ignores store updates.
		this._promoID = 0;
		this._controller.clearLastItem();
		base.ClosePopup();
	}
	
	private void OnItemsUpdated()
	{
		if (this._promoID == 0)
		{
			return;
		}
		ServiceStoreItemData storeItem = Managers.Store.GetStoreItem(this._promoID);
		if (storeItem == null)
		{
			this.ClosePopup();
			return;
		}
		this._gachaData = storeItem.gachaData;
		this.cost.text = string.Format("{0}", this.itemData.Cost);
		this.updateGrid();
		this.hardCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;
	}
	
	public void ShowInstr()
	{
		Managers.ScreenMgr.Say("Each pull from the box will give a new unit.");
	}
	
	public void PurchaseGacha()
	{
		this._controller.BuyStoreItem(this.itemData, false);
	}
}
