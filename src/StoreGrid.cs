/*
 * A swipe grid for store rows. SetData swaps in a new list, marks the grid dirty and forces a
 * redraw, and Start announces that the grid is ready by message and by tutorial event.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class StoreGrid : SwipeGrid
{
	private void Awake()
	{
	}
	
	protected override void Start()
	{
		base.Start();
		Messenger.Broadcast("STORE_GRID_READY");
		Managers.Tutorial.SendEvent("loadedStoreItem", "1");
	}
	
	private void OnDestroy()
	{
	}
	
	public void RefreshData()
	{
	}
	
	public void SetData(List<DataObject> items)
	{
		this._dataSource = items;
		this._dirty = true;
		this.ForceUpdate();
	}
}
