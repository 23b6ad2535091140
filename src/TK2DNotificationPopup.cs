/*
 * Shows a notification as a panel that slides in. Show is a coroutine that slides the root in from
 * an off-screen marker and fills the title, message, icon and sound, using defaults where the
 * notification has none. It waits DisplayTime, then slides the panel out and yields until the
 * slide-out finishes. The current field links the coroutine to the tween callbacks:
 * OnTransitionOutComplete clears it, and Show's checks and loop watch for that.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TK2DNotificationPopup : AbstractNotificationPopup
{
    [SerializeField]
    private GameObject root;

    [SerializeField]
    private tk2dTextMesh title;

    [SerializeField]
    private tk2dTextMesh message;

    [SerializeField]
    private tk2dSprite icon;

    [SerializeField]
    private AudioClip sound;

    [SerializeField]
    private GameObject offscreenPos;

    /// <summary>
    /// Taken in Awake from this object's position, and put back on the root after each slide-out.
    /// </summary>
    Vector3 onScreenPos = Vector3.zero;

    string defaultIconName;

    GameNotification current;

    [SerializeField]
    private float transitionTime = 0.5f;

    void Awake()
    {
        onScreenPos = transform.position;
        
        // The icon's starting sprite, used when a notification names no icon.
        defaultIconName = icon.CurrentSprite.name;
    }

    public override IEnumerator Show(GameNotification notification)
    {
        current = notification;

        root.SetActive(true);
        iTween.MoveFrom(root, offscreenPos.transform.position, transitionTime);

        title.text = notification.Title;
        message.text = notification.Message;
        Managers.Sprite.SwapSprite(icon, TSprite.UI, string.IsNullOrEmpty(notification.IconName) ? defaultIconName : notification.IconName);


        if (string.IsNullOrEmpty(notification.SoundName))
        {
            Managers.Audio.PlaySound(sound);
        }
        else
        {
            Managers.Audio.PlaySound(notification.SoundName);
        }

        yield return new WaitForSeconds(DisplayTime);
        // A tap may already have slid the popup out during the wait, which cleared current; then
        // the popup is not transitioned out a second time.
        if (current == null)
        {
            yield break;
        }

        TransitionOut();
        while (current != null)
        {
            yield return null;
        }
    }

    public override bool IsShowable(GameNotification notification)
    {
        // Allowed only on the base screen while no popup is open.
        return (Managers.ScreenMgr.CurrentScreen == TScreen.Base && !Managers.ScreenMgr.IsPopupOpen);
    }

    void TransitionOut()
    {
        iTween.MoveTo(root, iTween.Hash("position", offscreenPos.transform.position, 
            "time", transitionTime, "oncomplete", "OnTransitionOutComplete", "oncompletetarget", gameObject));
    }

    void OnTransitionOutComplete()
    {
        // Returning the root to the on-screen position lets the next MoveFrom slide it in to the
        // right place.
        root.transform.position = onScreenPos;
        root.SetActive(false);
        current = null;
    }

    void OnTapNotification()
    {
        TransitionOut();
        // The callback runs once; current is cleared at the end of the transition, so Show waits
        // for the slide-out.
        if (current.Callback != null)
        {
            current.Callback();
            current.Callback = null;
        }
    }
}
