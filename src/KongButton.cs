/*
 * Button that shows whether the player is signed in through the object named Kongregate, and
 * forwards taps to it. Start registers Refresh as that object's callback and OnDestroy clears it,
 * so the label updates whenever the object calls back.
 */
using UnityEngine;

public class KongButton : MonoBehaviour 
{
	public tk2dTextMesh activeLabel;
	public bool alwaysVisible = true;
	
	private KongGameObject _kong;
	
	private void Start()
	{
		// GameObject.Find returns null when no object named Kongregate exists; _kong then stays
		// null and the checks below skip it.
		GameObject kong = GameObject.Find("Kongregate");
		this._kong = kong != null ? kong.GetComponent<KongGameObject>() : null;
		
		if (this._kong != null) {
			this._kong.SetCallback(Refresh);
		}
		
		this.Refresh(true);
	}
	
	private void OnDestroy()
	{
		if (this._kong != null) {
			this._kong.SetCallback(null);
		}
	}
	
	private bool IsGuest()
	{
		return this._kong.IsGuest();
	}
	
	private bool IsEverLogged()
	{
		return this._kong.IsEverLogged;
	}
	
	/// <summary>
	/// Guests get a red Inactive label and everyone else a green Active one; when alwaysVisible is
	/// false, the button hides itself once the player has ever logged in.
	/// </summary>
	private void Refresh(bool val)
	{
		if (this._kong == null) {
			return;
		}
		
		if (this.activeLabel != null) {
			if (IsGuest()) {
				this.activeLabel.text = "Inactive";
				this.activeLabel.color = Color.red;
			} else {
				this.activeLabel.text = "Active";
				this.activeLabel.color = Color.green;
			}
		}
		
		if (!this.alwaysVisible && _kong.IsEverLogged) {
			this.gameObject.SetActive(false);
		}
	}
	
	public void OnKongButton()
	{
		if (this._kong != null) {
			this._kong.OnKongButton();
		}
	}
}
