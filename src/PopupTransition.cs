/*
 * Empty hooks that Popup calls so subclasses can animate its state changes.
 */
using UnityEngine;

public class PopupTransition : MonoBehaviour {

	public virtual void hide(){}
	public virtual void show(){}
	
	public virtual void stack(){}
	public virtual void unstack(){}
}
