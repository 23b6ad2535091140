/// <summary>
/// Lists store items in a grid and shows the player's premium and soft currency balances. Opening
/// it sends a tutorial event, asks the store to refresh, and fills the grid at once from the
/// controller's current list. While the popup is enabled, each STORE_ITEMS_REFRESHED message
/// refills the grid. It hides the base helicopter while shown and restores it on hide. It also adds
/// a one-second timer set to notify onUpdateTime, which OnDisable stops.
/// </summary>
public class QuartermasterPopup : Popup
{
	public StoreGrid storeGrid;
	public StoreController _controller;
	public HomeBaseController baseController;
	public tk2dTextMesh hardCurrencyLabel;
	public tk2dTextMesh softCurrencyLabel;
	protected LocalTimer updateTimer;
	protected int rushCost;
	
	private void Start()
	{
		base.Start();
	}
	
	public void OnEnable()
	{
		if (this.updateTimer == null)
		{
			this.updateTimer = gameObject.AddComponent<LocalTimer>();
			this.updateTimer.Interval = 1f;
			this.updateTimer.NotifyMethod = "onUpdateTime";
		}
		Messenger.AddListener("STORE_ITEMS_REFRESHED", new Callback(this.onStoreUpdated));
	}
	
	public void OnDisable()
	{
		if (this.updateTimer != null)
		{
			this.updateTimer.StopTimer();
		}
		Messenger.RemoveListener("STORE_ITEMS_REFRESHED", new Callback(this.onStoreUpdated));
	}
	
	private void onStoreUpdated()
	{
		this.storeGrid.SetData(this._controller.getStoreItems());
	}
	
	public override void onShow()
	{
		this.hardCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;
		this.softCurrencyLabel.text = string.Empty + Managers.Player.Gold;
		this.baseController.setHeliVisible(false);
	}
	
	public override void onHide()
	{
		this.baseController.setHeliVisible(true);
	}
	
	public void OpenPopup()
	{
		base.OpenPopup();
		Managers.Tutorial.SendEvent("popup", "store", "1");
		Managers.Store.Refresh();
		this.onStoreUpdated();
	}
}
