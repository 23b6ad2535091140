using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Drop Outlet")]
public class DropOutlet : MonoBehaviour {
	// receptor info
	public string ZoneID;					// this is the ID needed for an item to be dropped here
	public GameObject TargetObject;			// this is where we send the messages
	
	// messages to send to caller
	public string ReceivedItemMessage;


	// Use this for initialization
	protected virtual void Awake () {
	}
	
	// Use this for initialization
	protected virtual void Start () {
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
	}

	/// <summary>
	/// Exact, case-sensitive match against any one of the item's zones; stops at the first match.
	/// </summary>
	public virtual bool WillReceiveItem(Draggable item)
	{
		// loop through items zones, and see if this outlet accepts
		bool willAccept = false;
		for (int i=0; i<item.AllowedDropZones.Length; i++)
		{
			// we will accept
			if (ZoneID == item.AllowedDropZones[i])
			{
				willAccept = true;
				break;
			}
		}
		return willAccept;
	}
	
	public virtual bool DropItem (Draggable item)
	{
		if (WillReceiveItem(item) == true)
		{
			// TargetObject needs a method named by ReceivedItemMessage that takes the Draggable.
			TargetObject.SendMessage(ReceivedItemMessage, item);
		}
		
		// Returns true in every case; acceptance is decided only by WillReceiveItem.
		return true;
	}
}
