using UnityEngine;
using System;

public class ConfirmPopup: Popup
{
    public tk2dTextMesh textLabel;
    protected Action _confirmCallback;

    public void openConfirm(string title, string text)
    {
        textLabel.text = text;
        setTitle(title);
        OpenPopup();
    }

    /// <summary>
    /// A question asked with a title and a text shows as openConfirm shows one, in place of the
    /// question before it.
    /// </summary>
    public override void OpenPopup(string titleText, string detailText, Action closeCallback)
    {
        _closeCallback = closeCallback;
        openConfirm(titleText, detailText);
    }

    public void setConfirmCallback(Action callback)
    {
        _confirmCallback = callback;
    }

    public void OKTapped()
    {
        // Closes before the callback, so the callback can open another popup without it being
        // closed straight away.
        Managers.ScreenMgr.Close(this);
        if (_confirmCallback != null)
        {
            _confirmCallback();
        }
    }
}
