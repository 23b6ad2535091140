/*
 * Fades a building tooltip's label, frame and progress gauge out while the player drags, pinches
 * or two-finger drags, and brings them back a fixed delay after that gesture ends. Start records
 * the label and frame alphas as the shown state. Gesture move handlers zero the target alphas and
 * cancel any pending fade-in, and end handlers start a coroutine that restores the targets after
 * the delay. Update eases the real alphas toward the targets every frame. setHeliButton binds the
 * tooltip to its building button, which then gets taps and visibility refreshes through it.
 */
using UnityEngine;
using System.Collections;

public class HelicarrierTooltip : MonoBehaviour
{
	/* ATTRIBUTES */

    public float FadeSpeed = 10.0f;
    public float DelaySeconds = 5.0f;

    /* REFERENCES */

    protected HelicarrierButton button;
    public tk2dTextMesh label;
    public tk2dSlicedSprite frame;
    public GaugeBar gauge;

    protected TutorialElement tutorialElement;

    /* FIELDS */


    private float originalLabelAlpha;
    private float originalFrameAlpha;
    private float targetLabelAlpha;
    private float targetFrameAlpha;
    private Color targetTempColor = Color.white;
    private WaitForSeconds waitDelay;

    /* INIT */

    #region INIT
    void Start()
    {
        // Cached once, so changing DelaySeconds after Start does not change the fade-in delay.
        waitDelay = new WaitForSeconds(DelaySeconds);

        // The alphas read here become the fully shown state that FadeIn restores.
        originalLabelAlpha = label.color.a;
        originalFrameAlpha = frame.color.a;
        targetLabelAlpha = label.color.a;
        targetFrameAlpha = frame.color.a;
    }

    #endregion

    /* UPDATE */

    #region UPDATE
    void Update()
    {


        // Lerping by deltaTime * FadeSpeed closes a share of the remaining gap each frame. At 60
        // fps with FadeSpeed 10 the factor is about 0.17, so alpha eases in exponentially, and
        // Mathf.Lerp clamps the factor at 1. The shared color is white, so each element is written
        // back white with only its alpha eased.
        targetTempColor.a = Mathf.Lerp(label.color.a, targetLabelAlpha, Time.deltaTime * FadeSpeed);
        label.color = targetTempColor;

        targetTempColor.a = Mathf.Lerp(frame.color.a, targetFrameAlpha, Time.deltaTime * FadeSpeed);
        frame.color = targetTempColor;

        // The gauge follows the frame's target alpha, not a target of its own.
        targetTempColor.a = Mathf.Lerp(gauge.Gauge.color.a, targetFrameAlpha, Time.deltaTime * FadeSpeed);
        gauge.Gauge.color = targetTempColor;
    }

    #endregion

    /* PUBLIC METHODS */

    #region PUBLIC METHODS
    public void updateButton()
    {
        // Requires setHeliButton to have run first, since button is only assigned there.
        button.updateTooltipVisibility();
    }

    /* PUBLIC METHODS */
    public void setProgress(float percent)
    {
        // percent is a 0..1 fraction scaled to the gauge's 0..100 range, e.g. 0.25 becomes 25. The
        // gauge is made visible on every call.
        gauge.SetValue(100 * percent);
        gauge.gameObject.SetActive(true);
    }

    public void setHeliButton(HelicarrierButton button)
    {
        this.button = button;
        string frameSprite = string.Empty;
        switch (button.id)
        {
            case Upgrade.HQ: frameSprite = "icon_money"; break;
            case Upgrade.BARRACKS: frameSprite = "icon_unit"; break;
            case Upgrade.ARMORY: frameSprite = "icon_store"; break;
            case Upgrade.ENGINEERING: frameSprite = "icon_repairs"; break;

        }

        // hook into Tutorial System 
        if (tutorialElement == null)
        {
            // Looked up only while the cached reference is null, so later calls reuse it.
            tutorialElement = gameObject.GetComponent<TutorialElement>();
        }

        if (tutorialElement != null)
        {
            // Lets the tutorial address this tooltip as "heli." followed by the button's id.
            tutorialElement.ElementID = "heli." + button.id;
        }

        label.text = "" + button.name;
        // The width estimate treats every character as the font's widest glyph: largestWidth 20,
        // scale.x 1 and an 8-character name give 160.
        float newWidth = label.font.largestWidth * label.scale.x * button.name.Length;

        Vector2 dims = frame.dimensions;
        dims.Set(newWidth, frame.dimensions.y);

        frame.ForceBuild();
    }




    void OnEnable()
    {
        FingerGestures.OnDragMove += FingerGestures_OnDragMove;
        FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
        FingerGestures.OnTwoFingerDragMove += FingerGestures_OnTwoFingerDragMove;
        FingerGestures.OnDragEnd += FingerGestures_OnDragEnd;
        FingerGestures.OnPinchEnd += FingerGestures_OnPinchEnd;
        FingerGestures.OnTwoFingerDragEnd += FingerGestures_OnTwoFingerDragEnd;
    }

    void OnDisable()
    {
        FingerGestures.OnDragMove -= FingerGestures_OnDragMove;
        FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
        FingerGestures.OnTwoFingerDragMove -= FingerGestures_OnTwoFingerDragMove;
        FingerGestures.OnDragEnd -= FingerGestures_OnDragEnd;
        FingerGestures.OnPinchEnd -= FingerGestures_OnPinchEnd;
        FingerGestures.OnTwoFingerDragEnd -= FingerGestures_OnTwoFingerDragEnd;
    }
    void FingerGestures_OnDragEnd(Vector2 fingerPos)
    {
        StartCoroutine(FadeIn());
    }
    void FingerGestures_OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        StartCoroutine(FadeIn());
    }
    void FingerGestures_OnTwoFingerDragEnd(Vector2 fingerPos)
    {
        StartCoroutine(FadeIn());
    }
    void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        FadeOut();
    }
    void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        FadeOut();
    }
    void FingerGestures_OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {
        FadeOut();
    }

    private void FadeOut()
    {
        // Cancels pending FadeIn coroutines so a gesture that ends and restarts within the delay
        // does not bring the tooltip back mid-gesture.
        StopAllCoroutines();
        targetFrameAlpha = 0f;
        targetLabelAlpha = 0f;
    }

    private IEnumerator FadeIn()
    {
        // Each gesture end starts its own coroutine, and each one that completes writes the same
        // shown targets.
        yield return waitDelay;

        targetFrameAlpha = originalFrameAlpha;
        targetLabelAlpha = originalLabelAlpha;
    }

    #endregion

    /* PRIVATE METHODS */

    #region PRIVATE METHODS
    public void onTap()
    {
        button.onTap();
    }
    #endregion

    /* INTERFACE METHODS */

    #region INTERFACE METHODS
    public TutorialElement getTutorialElement()
    {
        // Null until setHeliButton finds a TutorialElement on this object.
        return this.tutorialElement;
    }
    #endregion
}
