/*
 * A grid element that SlideGrid taps reach; OnTapped does nothing unless overridden, and
 * buttonEnabled gates it.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/SwipeElement")]
public class SwipeElement : GridElement {

    protected bool _isSide = false;
    public bool buttonEnabled = true;

    public void SetSideElement(bool isSide = false) {
        this._isSide = isSide;
    }

    public virtual void OnTapped() {
    }
}
