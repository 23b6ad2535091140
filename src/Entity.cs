/*
 * Base entity with a string UID, per-frame and destroy hooks, and ToString returning the UID.
 */
using UnityEngine;

public class Entity : ScriptableObject
{
	public string UID { get; set; }
	public virtual void loop(float timeElapsed) {
	}
	public virtual void onDestroy() {
	}
	public override string ToString() {
		return UID;
	}
}
