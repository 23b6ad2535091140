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
