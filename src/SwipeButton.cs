/*
 * Turns a button off by disabling it and stashing its targetObject, and turns it on by restoring
 * both. Every call resets the scale to one when targetScale is not 1.
 */
using UnityEngine;

public class SwipeButton : tk2dButton{

    protected GameObject storedTarget;

    public void setButtonEnabled(bool enabled)
    {
	    // Each branch runs only on a real change of state, so repeated calls cannot overwrite
	    // storedTarget with null.
	    if(!enabled && this.enabled){
		    this.enabled = false;
		    if(targetObject != null){
			    storedTarget = targetObject;
			    targetObject = null;
		    }
	    } else if(enabled && !this.enabled){
		    this.enabled = true;
		    if(storedTarget != null){
			    targetObject = storedTarget;
			    storedTarget = null;
		    }
	    }
	
		//ensure we leave the button as it should be
	    if(targetScale != 1) {
		    gameObject.transform.localScale = Vector3.one;
	    }
    }
}
