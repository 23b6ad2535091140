/*
 * Handles the skip-tutorial confirmation. Yes sets the player's tutorial setting to -1, and No
 * asks the tutorial manager to update the tutorial. Both play their sound and then close. Opening
 * anchors the popup to the first tk2dCamera found and moves it to the tutorial layer. Closing
 * disables the anchor, moves the popup offscreen and destroys the object.
 */
using UnityEngine;

/*
 * TutorialConfirmDisable
 * ----------------------------------
 * displayed when you tap on the skip tutorial prompt
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Confirm Disable")]
public class TutorialConfirmDisable : MonoBehaviour
{
	public AudioClip YesTappedSound;
	public AudioClip NoTappedSound;
	
	void Start()
	{
	}
	
	public void YesTapped()
	{
		Managers.Audio.PlaySound(YesTappedSound);
		Managers.Player.TutorialSetting = -1;
		ClosePopup();
	}
	
	public void NoTapped()
	{
		Managers.Audio.PlaySound(NoTappedSound);
		Managers.Tutorial.UpdateTutorial();
		ClosePopup();
	}
	
	public virtual void OpenPopup()
	{
		Show();
	}
	
	public virtual void ClosePopup()
	{
		Hide();
		// Destroying the object makes each popup single-use, and TutorialMessage instantiates a
		// fresh one for each skip.
		DestroyObject(this.gameObject);
	}

	private void Show()
	{
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (cameraAnchor == null)
        {
            cameraAnchor = gameObject.AddComponent<tk2dCameraAnchor>();
            // An anchor created here centres the popup, while an existing anchor keeps its own
            // anchor point.
            cameraAnchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
        }

        cameraAnchor.AnchorCamera = ((FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).camera);
        cameraAnchor.enabled = true;

		// move back a bit to make sure its in front of everything
		transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer);
	}
	
	private void Hide()
	{
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (cameraAnchor != null)
        {
            cameraAnchor.enabled = false;
        }
        
		// move this popup out of view
		transform.position = new Vector3(-1000, 0, transform.position.z);
	}
}
