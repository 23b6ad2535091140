/*
 * Base grid cell: UpdateElement records the cell's index, and subclasses override it to draw their
 * own data.
 */
using UnityEngine;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/UI/GridElement")]
public class GridElement : MonoBehaviour {
	protected int _index;
	
	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	public virtual void UpdateElement (int index, DataObject data) {
		this._index = index;
	}
}
