/*
 * Shows a tutorial text popup anchored to the screen. It hides the popup by disabling its camera
 * anchor and moving it offscreen, not by deactivating it. Awake records the anchor point and pixel
 * offset, Reposition changes them, and each Show restores the recorded values. OK hides the
 * message and confirms it with the tutorial manager. Skipping hides it and opens a new
 * TutorialConfirmDisable instance.
 */
using System;
using UnityEngine;

/*
 * TutorialMessage
 * ----------------------------------
 * responsible for positioning and displaying a tutorial message to the player
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Message")]
public class TutorialMessage : MonoBehaviour 
{
    public TextLabel DetailTextSlot;
	
	public AudioClip ButtonTappedSound;
	
    public tk2dButton OKButton; // okay button (to hide in case not required?)
    public tk2dButton CloseButton; // close button (for dev only)

    public TutorialConfirmDisable ConfirmDisable;

    protected Action _closeCallback;
    protected Vector2 _defaultOffset;
    /// <summary>
    /// This value is kept only when no anchor exists at Awake, and Show then applies it over the
    /// MiddleCenter of a newly created anchor.
    /// </summary>
    protected tk2dBaseSprite.Anchor _defaultAnchorPos = tk2dBaseSprite.Anchor.UpperCenter;
	
	public string DetailText
	{
		get
		{
			// With no text slot, the text reads as empty and writes are dropped.
			return DetailTextSlot != null ? DetailTextSlot.text : string.Empty;
		}
		set
		{
			if(DetailTextSlot == null)
			{
				return;
			}
			DetailTextSlot.SetText(value);
		}
	}

	protected virtual void Awake()
    {
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (cameraAnchor != null)
        {
            _defaultAnchorPos = cameraAnchor.AnchorPoint;
            _defaultOffset = cameraAnchor.AnchorOffsetPixels;
        }
	}

	protected virtual void Start() 
    {
	}
	
	protected virtual void OnDestroy()
	{
	}
	
	public virtual void OpenPopup(string detailText, bool showConfirm, bool isGuide = false)
    {
		DetailText = detailText;
        // The OK button shows only when confirmation is asked for. The close button is always
        // hidden here, and isGuide is not read.
        OKButton.gameObject.SetActive(showConfirm);
        CloseButton.gameObject.SetActive(false);
        Show();
	}
	
    /// <summary>
    /// Show overwrites these values with the Awake defaults, so Reposition takes effect only when
    /// called after OpenPopup.
    /// </summary>
    public virtual void Reposition(tk2dBaseSprite.Anchor anchorPos, Vector2 offset)
    {
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (cameraAnchor != null)
        {
            cameraAnchor.AnchorPoint = anchorPos;
            cameraAnchor.AnchorOffsetPixels = offset;
        }

    }

    /// <summary>
    /// closed by next button
    /// </summary>
    public virtual void ClosePopup()
	{
        Hide();
	}
	
    // tutorial message okay tapped
    public void OKTapped()
    {
		Managers.Audio.PlaySound(ButtonTappedSound);
        Hide();
        Managers.Tutorial.ConfirmMessage();
    }

    public void SkipTutorialTapped()
    {
		Managers.Audio.PlaySound(ButtonTappedSound);
        Hide();
        
        // instantiate the popup
        TutorialConfirmDisable confirmDisable = (TutorialConfirmDisable) Instantiate(ConfirmDisable);
		confirmDisable.OpenPopup();
	}

    private void Show()
    {
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (cameraAnchor == null)
        {
            cameraAnchor = gameObject.AddComponent<tk2dCameraAnchor>();
            cameraAnchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
        }

        // Binds to the first tk2dCamera found in the scene, looked up again on every show.
        cameraAnchor.AnchorCamera = ((FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).camera);
        cameraAnchor.enabled = true;
        cameraAnchor.AnchorPoint = _defaultAnchorPos;
        cameraAnchor.AnchorOffsetPixels = _defaultOffset;

        // move back a bit to make sure its in front of everything
        transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer);
    }
	
	private void Hide()
	{
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if(cameraAnchor != null)
        {
            cameraAnchor.enabled = false;
        }
        
		// move this popup out of view
		transform.position = new Vector3(-1000, 0, transform.position.z);
	}
}
