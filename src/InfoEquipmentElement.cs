/*
 * Swipe grid cell that takes its data as ServiceEquipmentData and loads its thumbnail from that
 * entry's EquipmentID.
 */
using Tyrant;
using DorvaDex.Data;
using Tyrant.Data;

public class InfoEquipmentElement : SwipeElement 
{
	[UnityEngine.SerializeField]
	private EquipmentThumbnail Thumbnail;
	private ServiceEquipmentData item;
	
	public override void UpdateElement (int index, DataObject data)
	{
		this._index = index;
		this.item = data as ServiceEquipmentData;
		this.Thumbnail.Load(this.item.EquipmentID);
	}
	
	public override void OnTapped ()
	{
		base.OnTapped ();
	}
}
