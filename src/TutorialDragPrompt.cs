using System.Collections;
using UnityEngine;

/*
 * TutorialDragPrompt
 * ----------------------------------
 * displays a prompt that oscillates between a start and end point,
 * playing a shimmer animation on each of it's elements
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Drag Prompt")]
public class TutorialDragPrompt : MonoBehaviour
{
	public Animation TapAnimation;					// shinmmer when you touch the start point
	public ParticleSystem TapParticles;				// shimmer particles when you touch the start point
	
	public float DragDelay = 0.25f;					// how long to wait at the end of the drag before starting again
	public float DragSpeed = 1.0f;					// how long the drag should take to go from start to end
	
	protected TutorialElement _lastActor;			// the last origin element we prompted from
	protected TutorialElement _lastTarget;			// the last target element we prompted to

	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Scans every TutorialElement in the scene on each call and returns the first whose ID
	/// matches, or null.
	/// </summary>
	private TutorialElement ElementByID(string elementID)
	{
		TutorialElement[] elements = FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		foreach(TutorialElement element in elements)
		{
			if(element.ElementID == elementID)
			{
				return element;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns false and logs a warning when either ID is unknown; only the reference for the
	/// missing side is cleared.
	/// </summary>
	public bool Prompt(string actorID, string targetID)
	{	
		// get the origin and target element by id
		TutorialElement actor = ElementByID(actorID);
		TutorialElement target = ElementByID(targetID);
		
		if(actor == null) 
		{
			_lastActor = null;
			Debug.LogWarning("unknown tutorial element: " + actorID);
			return false;
		}
		else if(target == null) 
		{
			_lastTarget = null;
			Debug.LogWarning("unknown tutorial element: " + targetID);
			return false;
		}
		
		return AnimatePrompt(actor, target);
	}
	
	/// <summary>
	/// Restarts the whole cycle: snaps to the actor, plays the shimmer, then tweens to the target,
	/// and OnPromptComplete calls back here so the drag loops until disabled.
	/// </summary>
	public bool AnimatePrompt(TutorialElement actor, TutorialElement target)
	{		
		if(actor == null || target == null)
		{
			return false;
		}
		
		_lastActor = actor;
		_lastTarget = target;
		
		// play the tap animation
		TapAnimation.Play();
		TapParticles.Play();

		// find the screen positions
		Vector3 fromPosition = actor.getScreenPosition();
		Vector3 toPosition = target.getScreenPosition();
		
		// move the graphic to the start
		transform.position = new Vector3(fromPosition.x, fromPosition.y, Managers.ScreenMgr.TutorialLayer);
		
		// drag towards the target indefificially
		Hashtable args = new Hashtable();
		args.Add("x", toPosition.x);
		args.Add("y", toPosition.y);
		args.Add("z", Managers.ScreenMgr.TutorialLayer);
		args.Add("time", DragSpeed);
		args.Add("delay", DragDelay);
		args.Add("oncompletetarget", this.gameObject);
		args.Add("oncomplete", "OnPromptComplete");
		iTween.MoveTo(this.gameObject, args);
		
		return true;
	}
	
	private void OnDisable()
	{
        // Removing the iTween component stops the looping drag; otherwise the oncomplete callback
        // would keep restarting it.
        Destroy(gameObject.GetComponent<iTween>());
	}
	
	private void OnPromptComplete()
	{
		// start animating again
		AnimatePrompt(_lastActor, _lastTarget);
	}

    public TutorialElement getOrigin()
    {
        return _lastActor;
    }

    public TutorialElement getTarget()
    {
        return _lastTarget;
    }
}
