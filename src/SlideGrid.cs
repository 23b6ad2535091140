/*
 * Shows a vertically scrolling list. It keeps one pooled GridElement per data item, stacked
 * downward by cellHeight. Data changes only set _dirty, and the elements are rebuilt in the next
 * Update. Global FingerGestures drag events move the transform's local y. After release, the last
 * drag delta keeps gliding, shrinking by friction each frame. The position is always clamped
 * between 0 and the content height minus maxScroll. SwipeButtons under the grid are disabled while
 * a drag moves and come back 0.1 s after release. Taps reach a SwipeElement found by raycast.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

public class SlideGrid : MonoBehaviour {

    public bool isVertical = true;
    public int cellWidth = 100;
    public int cellHeight = 100;
    public float friction = 0.8f;
    public float maxScroll = 500;

    public GridElement gridElement;

    const int _swipeDist = 50;

    public Collider colliderFrame;

    protected List<GridElement> _elements;
    protected List<DataObject> _dataSource;
    protected bool _dirty;
    /// <summary>
    /// This is the finger's world-space y distance from where the drag began.
    /// </summary>
    private float _offset;
    /// <summary>
    /// Velocity is in units per frame. During a drag it holds the latest delta.y, and Update
    /// applies it only after release.
    /// </summary>
    private float velocity = 0;
    /// <summary>
    /// This is the base position. A drag offsets from it, and a glide adds velocity to it every
    /// frame.
    /// </summary>
    private Vector3 _startPos;
    private Vector2 _startFinger;
    private bool dragging;

    private bool buttonsEnabled = true;
    /// <summary>
    /// This counts down only while not dragging, and setButtonsEnabled(true) runs when it reaches
    /// zero. At the start, buttons are already enabled, so that first expiry does nothing.
    /// </summary>
    private float buttonReenableTime = 3;

    #region Standard
    protected virtual void Start() {
        EnsureLoaded();
    }
    
    protected virtual void EnsureLoaded() {
        if (_dataSource == null)
            _dataSource = new List<DataObject>();

        if (_elements == null)
            _elements = new List<GridElement>();
    }

    protected virtual void OnEnable() {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected virtual void OnDisable() {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    protected virtual void Update() {
        if (_dirty) {
            _dirty = false;
            UpdateElements();     
        }

        if (Mathf.Abs(velocity) > 0) {
            // Friction is applied per frame: with 0.8, velocity falls to 80% each frame, so a flick
            // glides about four times its last move.
            velocity *= friction;
            if(!dragging) {
                Vector3 newPos = new Vector3(_startPos.x, _startPos.y + velocity, _startPos.z);
                transform.localPosition = newPos;
                _startPos = newPos;
                constrainPosition();
            }
            
            // The tiny remainder is snapped to zero so the Abs check above stops doing per-frame
            // work.
            if (Mathf.Abs(velocity) <= 0.01f)
                velocity = 0;
        }
        
        if (buttonReenableTime > 0 && !dragging) {
            buttonReenableTime -= Time.deltaTime;
            if(buttonReenableTime <= 0) {
                setButtonsEnabled(true);
            }
        }
    }

    /// <summary>
    /// This rebuilds the elements right now instead of next frame. It also advances one glide step
    /// and the button timer.
    /// </summary>
    public void ForceUpdate() {
        _dirty = true;
        Update();
    }

    /// <summary>
    /// The pool only grows. Each new element sits at y = -cellHeight*i, so row 3 with a height of
    /// 100 sits at -300. New elements start inactive until UpdateElements shows them.
    /// </summary>
    protected GridElement getGridElement(int i) {
        GridElement el;

        while (i >= _elements.Count) {
            el = UnityEngine.Object.Instantiate(gridElement) as GridElement;
            el.transform.parent = transform;
            el.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(0, -cellHeight * i, -2 ));
            el.transform.localScale = Vector3.one;
            el.gameObject.SetActive(false);
            _elements.Add(el);
        }

        return _elements[i];
    }

    public void RefreshData(List<DataObject> data) {
        // The caller's list is kept by reference, so later changes to that list appear at the next
        // rebuild. A null list is replaced with an empty one in EnsureLoaded.
        _dataSource = data;
        _dirty = true;
    }

    public void AddData(DataObject data) {
        // _dataSource must not be null here, so Start or RefreshData must have run first.
        _dataSource.Add(data);
        _dirty = true;
    }

    public List<GridElement> getElements() {
        return _elements;
    }

    public void EmptyData() {
        _dataSource = new List<DataObject>();
        _dirty = true;
    }

    protected virtual void UpdateElements() {
        EnsureLoaded();

        int i = 0;
        GridElement el;
        // The loop only counts items; each element is given _dataSource[i] at the same index.
        foreach (var item in _dataSource) {
            el = getGridElement(i);
            el.gameObject.SetActive(true);
            el.UpdateElement(i, _dataSource[i]);
            i++;
        }

        // Surplus pooled elements are hidden, not destroyed, so they can be reused when the data
        // grows again.
        while (i < _elements.Count) {
            el = _elements[i];
            el.gameObject.SetActive(false);
            i++;
        }
    }

    #endregion
    
    protected bool isTop(Vector2 pos) {
        return true;
    }

    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {

        if (!isTop(fingerPos)) {
            return;
        }

        // Both the finger and the transform are recorded now, because each move places the grid at
        // the start position plus the finger's total travel, not by summing deltas.
        Vector3 fingerPosUnity = ScreenUtil.ToWorldPos(fingerPos);

        velocity = 0;
        _startFinger = fingerPosUnity;
        _startPos = transform.localPosition;

        dragging = true;
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
        if (!dragging)
            return;

        // Buttons are switched off on the first move, so lifting a finger after a drag does not
        // fire the button beneath it.
        setButtonsEnabled(false);

        if (isPointInGrid(fingerPos)) {
            Vector3 fingerPosUnity = ScreenUtil.ToWorldPos(fingerPos);

            velocity = delta.y;
                       
            _offset = fingerPosUnity.y - _startFinger.y;

            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_startPos.x, _startPos.y + _offset, _startPos.z));
        } else {
            _offset = 0;
            velocity = 0;
            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_startPos.x, _startPos.y, _startPos.z));
        }

        constrainPosition();
    }

    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos) {

        if (!dragging) return;

        // The dragged position becomes the base that the glide starts from.
        _startPos = transform.localPosition;

        dragging = false;

        // After release, buttons come back one tenth of a second later through the countdown in
        // Update.
        buttonReenableTime = 0.1f;
    }

    protected void setButtonsEnabled(bool enabled) {
        // This early return keeps drag moves from searching all children for SwipeButtons on every
        // event.
        if(buttonsEnabled == enabled) {
            return;
        }
        buttonsEnabled = enabled;

        SwipeButton[] buttons = gameObject.GetComponentsInChildren<SwipeButton>();
        foreach(var button in buttons) {
            button.setButtonEnabled(enabled);
        }
    }

    private void OnMoveComplete() {
        setButtonsEnabled(true);
        constrainPosition();
    }

    private void constrainPosition() {
        // For example, 12 items at 100 with maxScroll 500 gives y in 0..700. With 4 items, 400-500
        // is negative, so the upper bound becomes 0 and the grid stays pinned at 0.
        float newY = Mathf.Clamp(transform.localPosition.y, 0, Mathf.Max (0, _dataSource.Count * cellHeight - maxScroll));

        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
    }

    protected bool isPointInGrid(Vector2 fingerPos) {

        if (colliderFrame == null)
            return true;

        if (ScreenUtil.IsOverContainer (colliderFrame.gameObject, fingerPos))
            return true;

        return false;
    }
    
    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos) {
        // Allow tap to immediately stop scrolling
        velocity = 0;

        SwipeElement element = PickElement(fingerPos);
        // FingerGestures events are static, so every grid hears every tap. The IsChildOf check
        // keeps only elements that belong to this grid.
        if (element != null && element.buttonEnabled && element.transform.IsChildOf(transform))
        {
            element.OnTapped();
        }
    }

    private SwipeElement PickElement(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);

        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);

        int i = 0;

        SwipeElement pickedObject = null;
        Vector3 pickedPosition = Vector3.zero;
        // RaycastAll returns hits in no set order. Only hits with a world z below the current pick
        // count, starting from 0, so the nearest one with negative z wins. If that winner's
        // collider has no SwipeElement, the result is null.
        while (i < hits.Length)
        {
            RaycastHit hit = hits[i];

            Vector3 position = hit.collider.transform.position;
            if (position.z < pickedPosition.z)
            {
                pickedObject = hit.collider.GetComponent<SwipeElement>();
                pickedPosition = position;
            }

            i++;
        }

        return pickedObject;
    }

}
