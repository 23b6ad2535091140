/*
 * Makes a paged grid that changes page when the user drags it. Besides the base cells it builds
 * hidden copies of the previous and next pages on either side, so a drag reveals the neighbouring
 * content. Only the grid chosen by CheckForTop starts a drag, and the dragging flag locks it until
 * the snap-back tween or the fallback timer calls OnMoveComplete. On release the grid either
 * changes page through OnNextArrow or OnPrevArrow, or springs back. Taps raycast for the nearest
 * element and pass the tap to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/SwipeGrid")]
public class SwipeGrid : PagedGrid
{
    /// <summary>
    /// Distance in world units, measured between the finger's position at drag begin and at
    /// release; a release within 50 units of the start keeps the page.
    /// </summary>
    private const int _swipeDist = 50;

    /// <summary>
    /// Side cells that show the pages before and after the current one; they are built in
    /// CreateGridSlots and filled in UpdateElements.
    /// </summary>
    protected List<SwipeElement> _prevElements;
    protected List<SwipeElement> _nextElements;
    [SerializeField]
    private bool isHorizontal = true;

    /// <summary>
    /// One page's span along the swipe axis: positive x when horizontal, negative y when vertical,
    /// so previous cells sit left or above and next cells sit right or below.
    /// </summary>
    private Vector2 _offset;
    /// <summary>
    /// The grid's local position when the drag began; the release tween always returns here.
    /// </summary>
    private Vector3 _startPos;
    private Vector2 _startFinger;
    private FingerGestures.SwipeDirection _direction;
    /// <summary>
    /// Set at drag begin and cleared only in OnMoveComplete, so a new drag cannot start while a
    /// swipe is still settling.
    /// </summary>
    private bool dragging;
    /// <summary>
    /// Optional area that the finger must stay within; when null, the whole screen counts.
    /// </summary>
    public Collider colliderFrame;
    /// <summary>
    /// Shared by all instances: the only grid allowed to begin a drag.
    /// </summary>
    static SwipeGrid _top;
    
    public static void CheckForTop()
    {
        // Among all grids whose world y lies from 0 to 768, keeps the one with the lowest z; on
        // equal z the one found first stays. If none qualify, _top stays null and no grid can
        // drag.
        _top = null;
        SwipeGrid[] swipeGrids = FindObjectsOfType(typeof(SwipeGrid)) as SwipeGrid[];
        for (int i = 0; i < swipeGrids.Length; i++)
        {
            if (_top == null || _top.transform.position.z > swipeGrids[i].transform.position.z)
            {
                if (swipeGrids[i].transform.position.y >= 0)
                {
                    if (swipeGrids[i].transform.position.y <= 768)
                    {
                        _top = swipeGrids[i];
                    }
                }
            }

        }
    }

    /// <summary>
    /// The gesture events are static, so OnDisable must remove these same handlers or disabled
    /// grids would keep reacting. Rechecking the top grid here lets a newly shown grid take over.
    /// </summary>
    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
        CheckForTop();
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    protected override void EnsureLoaded()
    {
        if (_prevElements == null)
        {
            _prevElements = new List<SwipeElement>();
        }
        if (_nextElements == null)
        {
            _nextElements = new List<SwipeElement>();
        }
        base.EnsureLoaded();
    }

    protected override void CreateGridSlots()
    {
        base.CreateGridSlots();

        // Example: 3 columns of width 100 give _offset (300, 0). Previous cells are then laid out
        // 300 units left of the main cells and next cells 300 units right, all at z -1 and hidden
        // until UpdateElements.
        _offset = Vector2.zero;
        if (this.isHorizontal)
        {
            _offset.x = cellWidth * gridCols;
        }
        else
        {
            _offset.y = cellHeight * -gridRows;
        }

        for (int r = 0; r < gridRows; ++r)
        {
            for (int c = 0; c < gridCols; ++c)
            {
                var element = GameObject.Instantiate(gridElement) as SwipeElement;
                element.transform.parent = this.transform;
                element.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(cellWidth * c - _offset.x, cellHeight * -r - _offset.y, -1));
                element.transform.localScale = Vector3.one;
                element.gameObject.SetActive(false);
                _prevElements.Add(element);
                element.SetSideElement(true);
            }
        }

        for (int r = 0; r < gridRows; ++r)
        {
            for (int c = 0; c < gridCols; ++c)
            {
                var element = GameObject.Instantiate(gridElement) as SwipeElement;
                element.transform.parent = this.transform;
                element.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(cellWidth * c + _offset.x, cellHeight * -r + _offset.y, -1));
                element.transform.localScale = Vector3.one;
                element.gameObject.SetActive(false);
                _nextElements.Add(element);
                element.SetSideElement(true);
            }
        }
    }

    /// <summary>
    /// Page numbers here start at 0. With a 2×3 grid on page 2, the previous cells show items 6–11
    /// and the next cells show items 18–23. On page 0 the starting index is negative, so every
    /// previous cell stays hidden; next cells past the end of the data are hidden too.
    /// </summary>
    protected override void UpdateElements()
    {
        base.UpdateElements();

        int index = (_page - 1) * gridRows * gridCols;
        foreach (var ele in _prevElements)
        {
            if (index >= 0)
            {
                ele.gameObject.SetActive(true);
                ele.UpdateElement(index, _dataSource[index]);
                ++index;
            }
            else
            {
                ele.gameObject.SetActive(false);
            }
        }

        index = (_page + 1) * gridRows * gridCols;
        foreach (var ele in _nextElements)
        {
            if (index < _dataSource.Count)
            {
                ele.gameObject.SetActive(true);
                ele.UpdateElement(index, _dataSource[index]);
                ++index;
            }
            else
            {
                ele.gameObject.SetActive(false);
            }
        }
    }

    protected void layoutElements(List<SwipeElement> elements)
    {
        foreach (var element in _nextElements)
        { }
    }

    /// <summary>
    /// GetComponentsInChildren without the include-inactive flag reaches only active objects, so
    /// hidden side cells keep their button state.
    /// </summary>
    protected void setButtonsEnabled(bool enabled)
    {
        SwipeButton[] buttons = this.gameObject.GetComponentsInChildren<SwipeButton>();
        foreach (var button in buttons)
        {
            button.setButtonEnabled(enabled);
        }
    }

    protected bool isTop(Vector2 pos)
    {
        // Reruns the check so that grids which moved since they were enabled are judged by where
        // they are now.
        CheckForTop();
        return _top == this;
    }
    
    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {

        // Only the top grid starts a drag, and only when no drag is already running. Its buttons
        // stay disabled until OnMoveComplete.
        if (!isTop(fingerPos) || dragging)
        {
            return;
        }

        var pos = ScreenUtil.ToWorldPos(fingerPos);
        _startFinger = pos;
        _startPos = this.transform.localPosition;
        dragging = true;
        this.setButtonsEnabled(false);
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // With a single page (_maxPage 0) the grid never moves.
        if (_maxPage == 0 || !dragging)
        {
            return;
        }

        if (isPointInGrid(fingerPos))
        {
            var pos = ScreenUtil.ToWorldPos(fingerPos);
            Vector2 drag = (Vector2)pos - _startFinger;
            // Scaling by the axis unit vector zeroes the other component, so the grid follows the
            // finger along one axis only.
            drag.Scale(isHorizontal ? Vector2.right : Vector2.up);

            this.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_startPos.x + drag.x, _startPos.y + drag.y, _startPos.z));
        }
        else
        {
            // When the finger leaves the frame, the grid snaps back to its start instead of
            // following.
            this.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_startPos.x, _startPos.y, _startPos.z));
        }
    }

    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (!dragging)
        {
            return;
        }
        
        // A release outside the frame skips the page logic; the timer below ends the drag after
        // the same half second the tween would take.
        if (isPointInGrid(fingerPos))
        {
            Vector3 pos = ScreenUtil.ToWorldPos(fingerPos);
            if (isHorizontal)
            {
                // Horizontal example: a finger moving from x 400 to 460 travels 60, more than 50,
                // and counts as RIGHT, the previous page. Ending at 420 counts as NONE.
                if (pos.x - _swipeDist > _startFinger.x)
                {
                    _direction = FingerGestures.SwipeDirection.RIGHT;
                }
                else if (pos.x + _swipeDist < _startFinger.x)
                {
                    _direction = FingerGestures.SwipeDirection.LEFT;
                }
                else
                {
                    _direction = FingerGestures.SwipeDirection.NONE;
                }
            }
            else
            {
                // When vertical, moving the finger up by more than 50 gives DOWN, the next page;
                // moving it down gives UP, the previous page.
                if (pos.y - _swipeDist > _startFinger.y)
                {
                    _direction = FingerGestures.SwipeDirection.DOWN;
                }
                else if (pos.y + _swipeDist < _startFinger.y)
                {
                    _direction = FingerGestures.SwipeDirection.UP;
                }
                else
                {
                    _direction = FingerGestures.SwipeDirection.NONE;
                }
            }
                
            // At the last page the swipe is cancelled. Otherwise the grid is shifted one page span
            // against the swipe before the page changes, and the tween below slides it back to
            // _startPos.
            if (_direction == FingerGestures.SwipeDirection.LEFT ||
            _direction == FingerGestures.SwipeDirection.DOWN)
            {
                if (_page == _maxPage)
                {
                    _direction = FingerGestures.SwipeDirection.NONE;
                }
                else
                {
                    this.transform.localPosition = new Vector3(this.transform.localPosition.x + _offset.x,
                                                               this.transform.localPosition.y + _offset.y,
                                                               _startPos.z);
                    OnNextArrow();
                }
            }
            if (_direction == FingerGestures.SwipeDirection.RIGHT ||
                _direction == FingerGestures.SwipeDirection.UP)
            {
                if (_page == 0)
                {
                    _direction = FingerGestures.SwipeDirection.NONE;
                }
                else
                {
                    this.transform.localPosition = new Vector3(this.transform.localPosition.x - _offset.x,
                                                               this.transform.localPosition.y - _offset.y,
                                                               _startPos.z);
                    OnPrevArrow();
                }
            }

            // Runs for every release inside the frame, including cancelled swipes: a half-second
            // ease-out back to the start, after which iTween calls OnMoveComplete on this object.
            Hashtable ht = new Hashtable();
            ht.Add("position", _startPos);
            ht.Add("isLocal", true);
            ht.Add("time", .5);
            ht.Add("easetype", "easeOutQuad");
            ht.Add("oncomplete", "OnMoveComplete");
                
            iTween.MoveTo(this.gameObject, ht);
        }
        else
        {
            LocalTimer timer = this.gameObject.AddComponent<LocalTimer>();
            timer.Interval = 0.5f;
            timer.RunOnce = true;
            timer.NotifyMethod = "OnMoveComplete";
            timer.StartTimer();
        }
    }

    /// <summary>
    /// Ends the drag lock set in DragBegin and turns the buttons back on.
    /// </summary>
    private void OnMoveComplete()
    {
        this.dragging = false;
        this.setButtonsEnabled(true);
    }

    protected bool isPointInGrid(Vector2 fingerPos)
    {
        if(colliderFrame == null)
        {
            return true;
        }
        
        if (ScreenUtil.IsOverContainer(colliderFrame.gameObject, fingerPos))
        {
            return true;
        }
        return false;
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        // Every grid receives each tap. The IsChildOf check lets only the grid that owns the
        // picked element act, and elements whose buttons were disabled during a drag ignore it.
        var item = this.PickElement(fingerPos);
        if (item != null)
		{
            if (item.buttonEnabled)
            {
                if (item.transform.IsChildOf(this.transform))
                {
                    item.OnTapped();
                }
            }
        }
    }

    private SwipeElement PickElement(Vector2 screenPos)
    {
        var ray = Camera.main.ScreenPointToRay(screenPos);
        var raycastHits = Physics.RaycastAll(ray, float.PositiveInfinity);

        int i = 0;
        // Because pickedZ starts at 0, only colliders with z below 0 can be picked, and the lowest
        // z wins. A hit on an object without a SwipeElement still sets pickedZ and leaves item
        // null, so it hides the elements behind it.
        float pickedZ = 0f;
        SwipeElement item = null;
        while (i < raycastHits.Length)
        {
            var hit = raycastHits[i];
            var position = hit.collider.transform.position;
            if (position.z < pickedZ)
            {
                item = hit.collider.GetComponent<SwipeElement>();
                pickedZ = position.z;
            }
            ++i;
        }

        return item;
    } 
}
