/*
 * Slides a panel with iTween between a serialized active and inactive local position, and disables
 * the object once it has slid away.
 */
using UnityEngine;
using System.Collections;

public class PanelSlider : MonoBehaviour {
    [SerializeField]
    private float TransitionSpeed;
    
    [SerializeField]
    private Vector3 ActivePosition;
    
    [SerializeField]
    private Vector3 InactivePosition;
    
    private bool isActive = false;


    public void SetActive(bool activate)
    {
        isActive = activate;

        // The object is enabled before sliding in so the tween can run on it.
        if (activate)
        {
            gameObject.SetActive(true);
            SlideTo(ActivePosition);
        }
        else
        {
            SlideTo(InactivePosition, true);
        }
    }


    /// <summary>
    /// Jumps straight to the end state with no tween.
    /// </summary>
    public void SetActiveImmediate(bool activate)
    {
        isActive = activate;
        gameObject.SetActive(isActive);
        transform.localPosition = isActive ? ActivePosition : InactivePosition;
    }


    public void Activate()
    {
        isActive = true;
        gameObject.SetActive(true);
        SlideTo(ActivePosition);
    }


    public void Deactivate()
    {
        isActive = false;
        SlideTo(InactivePosition, true);
    }


    /// <summary>
    /// Any running slide named slideTo is stopped first, so a new call replaces it instead of
    /// competing with it. TransitionSpeed is passed as speed, so the slide takes longer over a
    /// greater distance.
    /// </summary>
    private void SlideTo(Vector3 position, bool disableAfter = false)
    {
        iTween.StopByName(gameObject, "slideTo");
        Hashtable slideArgs = new Hashtable();
        slideArgs.Add("name", "slideTo");
        slideArgs.Add("position", position);
        slideArgs.Add("easetype", iTween.EaseType.easeOutQuad);
        slideArgs.Add("speed", TransitionSpeed);
        slideArgs.Add("islocal", true);
        // Only a slide out disables the object at the end, through OnDeactivateSlideComplete.
        if (disableAfter)
        {
            slideArgs.Add("oncomplete", "OnDeactivateSlideComplete");
            slideArgs.Add("oncompletetarget", gameObject);
        }
        
        iTween.MoveTo(gameObject, slideArgs);
    }

    private void OnDeactivateSlideComplete()
    {
        gameObject.SetActive(false);
    }

}
