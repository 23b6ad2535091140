/*
 * Attaches a tutorial arrow to the first TutorialElement in the scene whose ElementID matches,
 * such as the storeItem IDs set by store tiles, and turns or mirrors it according to that
 * element's settings.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Arrow Prompt")]
public class TutorialArrowPrompt : MonoBehaviour
{
	public TutorialElement Origin;

	public string OriginID => Origin != null ? Origin.ElementID : string.Empty;

	private void Start()
	{
	}

	public bool Prompt(string originID)
	{
		// When nothing matches, Origin is cleared, a warning logged and false returned.
		TutorialElement[] elements = Object.FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		TutorialElement element = null;
		foreach (TutorialElement candidate in elements)
		{
			if (candidate.ElementID == originID)
			{
				element = candidate;
				break;
			}
		}
		if (element == null)
		{
			Origin = null;
			Debug.LogWarning("unknown tutorial element: " + originID);
			return false;
		}
		Origin = element;
		// World x and y come from the element and z from TutorialLayer; after parenting only local
		// x and y are zeroed, so that z is kept.
		transform.position = new Vector3(element.transform.position.x, element.transform.position.y, Managers.ScreenMgr.TutorialLayer);
		transform.parent = element.transform;
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
		if (element.Orientation == TPromptOrientation.PointingDown)
		{
			transform.localRotation = new Quaternion(0f, 0f, 180f, 0f);
		}
		else
		{
			transform.localRotation = Quaternion.identity;
		}
		if (element.MirrorHand)
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
		return true;
	}
}
