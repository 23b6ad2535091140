/*
 * Marks a scene object with an ID so tutorial code can find it, show or hide its highlight, and
 * read its position. It activates when a TUTORIAL_HIGHLIGHT_ELEMENT broadcast carries a matching
 * ID, and it hides on TUTORIAL_DESELECT_ALL. Both listeners are added in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using Tyrant.Utils;

/*
 * TutorialElement
 * ----------------------------------
 * links IDs with specific targetable elements in the scene,
 * can be activated and deactivated independantly
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Element")]
public class TutorialElement : MonoBehaviour 
{
	public string ElementID;	// unique identifier
	
	public TutorialHighlight Highlight;	// highlight for this element

	public TPromptOrientation Orientation;

	public bool MirrorHand;
    public bool OverrideMessagePosition;
    public tk2dBaseSprite.Anchor MessagePosition = tk2dBaseSprite.Anchor.UpperCenter;
    public Vector2 MessageOffset;
    public Camera targetCamera;
    public bool hiddenElement = false;
	
	void Awake()
	{
		Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);

        Messenger.AddListener("TUTORIAL_DESELECT_ALL", Deactivate);

		// Starts hidden, so a highlight appears only after a matching broadcast.
		Deactivate();
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	void OnDestroy()
	{
		Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		
		Messenger.RemoveListener("TUTORIAL_DESELECT_ALL", Deactivate);
	}
	
	void OnHighlight(string id)
	{
		// Every element whose ID matches reacts, so elements sharing an ID light up together.
		if(id == ElementID)
		{
			Activate();

            // Only elements that opt in move the shared message, using their own anchor and
            // offset.
            if (OverrideMessagePosition == true)
            {
                Managers.Tutorial.RepositionMessage(MessagePosition, MessageOffset);
            }
		}
	}
	
	public void Activate()
	{
		if (Highlight != null)
		{
			Highlight.gameObject.SetActive(true);
		}
	}
	
	public void Deactivate()
	{
		if (Highlight != null)
		{
			Highlight.gameObject.SetActive(false);
		}
	}
	
	public Vector3 getScreenPosition()
	{

        // Without a target camera, the world position is returned unchanged. With one, the
        // position is converted through ScreenUtil.getScreenPos using that camera.
        if (targetCamera == null)
        {
            return gameObject.transform.position;
        }
        else
        {
            Vector3 screenPos = Tyrant.Utils.ScreenUtil.getScreenPos(targetCamera, gameObject.transform.position, 0);
            return screenPos;
        }
    }
}
