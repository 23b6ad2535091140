using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Draggable")]
public class Draggable : MonoBehaviour {
	/// <summary>
	/// Each entry is compared with DropOutlet.ZoneID; an empty array fits no outlet.
	/// </summary>
	public string[] AllowedDropZones;
	public int zDragPos = -900;

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
