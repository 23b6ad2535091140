/*
 * Plays a two-stage open effect for a popup. First it widens horizontally from minScale to full
 * width while staying thin, with a half-transparent cover filling the screen behind it. Then it
 * shows the listed children and grows vertically to full size while the cover fades out, and the
 * cover is hidden at the end. Hiding collapses the height back to minScale and passes the callback
 * to HideComplete. Every stage is chained through iTween callbacks that are named as strings, so
 * renaming ShowComplete, VerticalComplete, AnimationCallback or HideComplete stops the chain.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/UI/Scale In - Techy")]
public class ScaleInTechy : ScaleIn {

    public GameObject fadeCover;
    public float vertSpeed = 0.1f;

    protected override void DoAnimationShow() {
        if (fadeCover != null) {
            // The cover becomes a child so it moves with this panel; z -500 puts it at a local
            // depth apart from the panel's other children.
            fadeCover.transform.parent = transform;
            fadeCover.transform.localPosition = new Vector3(0, 0, -500);

            tk2dCamera activeCamera = Managers.ScreenMgr.ActiveCamera;
            // The cover's local scale is set to the camera's screen extents, so a unit-sized cover
            // spans the whole visible screen.
            fadeCover.transform.localScale = new Vector3(activeCamera.ScreenExtents.width, activeCamera.ScreenExtents.height, 1);
            fadeCover.SetActive(true);
            fadeCover.renderer.material.SetColor("_TintColor", new Color(1,1,1,0.5f));
        }

        // The panel starts as a small square, and the first tween stretches only x to 1, so it
        // opens as a thin bar.
        transform.localScale = new Vector3(minScale, minScale, 1);

        Hashtable args = new Hashtable();
        args.Add("scale", new Vector3(1, minScale, 1));
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("time", scaleSpeed);
        args.Add("oncomplete", "ShowComplete");
        
        iTween.ScaleTo(gameObject, args);
    }
    
    protected override void ShowComplete() {
        ShowListedChildren(true);
        FadeCover();

        // The vertical grow and the cover fade both take vertSpeed seconds, so they start and
        // finish together.
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.one);
        args.Add("time", vertSpeed);
        args.Add("oncomplete", "VerticalComplete");
        
        iTween.ScaleTo(gameObject, args);
    }
    
    void VerticalComplete() {
        if (fadeCover != null) {
            fadeCover.SetActive(false);
        }
    }

    void FadeCover() {
        Hashtable args = new Hashtable();
        // This tween drives only the alpha, which goes from 0.5 to 0 by way of AnimationCallback
        // each frame.
        args.Add("from", 0.5f);
        args.Add("to", 0f);
        args.Add("time", vertSpeed);
        args.Add("onupdate", "AnimationCallback");
        
        iTween.ValueTo(gameObject, args);
    }

    void AnimationCallback(float newValue) {
        if (fadeCover != null) {
            // During the fade the RGB is 0.5, while the colour set at show time used 1, so the
            // tint steps from white to grey at this point.
            fadeCover.renderer.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f, newValue));
        }
    }

    protected override void DoAnimationHide(CallbackPopup callback) {
        Hashtable args = new Hashtable();
        args.Add("scale", new Vector3(1, minScale, 1));
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("time", vertSpeed);
        args.Add("oncomplete", "HideComplete");
        args.Add("oncompleteparams", callback);
        
        iTween.ScaleTo(gameObject, args);
    }
}
