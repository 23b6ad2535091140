/*
 * Paged grid that replaces its contents with a list of items, then marks itself dirty for the
 * paged grid to act on.
 */
using DorvaDex.Data;
using Tyrant.Data;
using System.Collections.Generic;

public class ItemGrid : PagedGrid 
{
	public void loadItems(List<ServiceItemData> items) {
		this.EmptyData();
		
		foreach (ServiceItemData item in items) {
			this.AddData(item);
		}
		
		this._dirty = true;
	}
}
