using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Arrow Prompt")]
public class TutorialArrowPrompt : MonoBehaviour
{
	public TutorialElement Origin;

	public string OriginID => (!(Origin == null)) ? Origin.ElementID : string.Empty;

	private void Start()
	{
	}

	public bool Prompt(string originID)
	{
		// Searches only active objects and takes the first match, so duplicate IDs point at an
		// arbitrary one.
		TutorialElement[] array = Object.FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		TutorialElement tutorialElement = null;
		TutorialElement[] array2 = array;
		foreach (TutorialElement tutorialElement2 in array2)
		{
			if (tutorialElement2.ElementID == originID)
			{
				tutorialElement = tutorialElement2;
				break;
			}
		}
		if (tutorialElement == null)
		{
			Origin = null;
			Debug.LogWarning("unknown tutorial element: " + originID);
			return false;
		}
		Origin = tutorialElement;
		// Sets z to the tutorial layer before parenting so the arrow keeps that depth once it
		// follows the element.
		base.transform.position = new Vector3(tutorialElement.transform.position.x, tutorialElement.transform.position.y, Managers.ScreenMgr.TutorialLayer);
		base.transform.parent = tutorialElement.transform;
		base.transform.localPosition = new Vector3(0f, 0f, base.transform.localPosition.z);
		if (tutorialElement.Orientation == TPromptOrientation.PointingDown)
		{
			// Arrows pointing down are turned upside down; otherwise any earlier flip is cleared.
			base.transform.localRotation = new Quaternion(0f, 0f, 180f, 0f);
		}
		else
		{
			base.transform.localRotation = Quaternion.identity;
		}
		if (tutorialElement.MirrorHand)
		{
			// A negative x scale mirrors the hand; the else branch resets it for the next prompt.
			base.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			base.transform.localScale = Vector3.one;
		}
		return true;
	}
}
