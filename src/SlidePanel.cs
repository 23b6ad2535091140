/*
 * Adds drag-to-scroll with momentum to a panel whose scroll length comes from the content
 * renderer's bounds. Global FingerGestures drags move the transform's local y from the drag's
 * start position. After release, the last delta glides on, shrinking by friction each frame, and
 * each glide step is clamped. The drag events, glide and clamping work the same as in the list
 * grid, but there are no element pools, no button disabling and no tap handling.
 */
using UnityEngine;
using Tyrant.Utils;

public class SlidePanel : MonoBehaviour {

    public bool isVertical = true;
    public float friction = 0.8f;
    public float maxScroll = 500;

    const int _swipeDist = 50;

    public Collider colliderFrame;
    /// <summary>
    /// The content's rendered height sets how far the panel may scroll, so this renderer must be
    /// assigned before any clamp runs.
    /// </summary>
    public Renderer content;
    /// <summary>
    /// When set, the panel scrolls into negative y instead of positive y.
    /// </summary>
    public bool flipY;

    private float _offset;
    /// <summary>
    /// Velocity holds the last move's delta.y and is only applied after release.
    /// </summary>
    private float velocity = 0;
    private Vector3 _startPos;
    private Vector2 _startFinger;
    private bool dragging;
    
    #region Standard

    protected virtual void OnEnable() {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
    }

    protected virtual void OnDisable() {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
    }

    protected virtual void Update() {
        
        if (Mathf.Abs(velocity) > 0) {
            // Friction is applied per frame, so a flick glides about four times its last move.
            velocity *= friction;
            if(!dragging) {
                Vector3 newPos = new Vector3(_startPos.x, _startPos.y + velocity, _startPos.z);
                transform.localPosition = newPos;
                _startPos = newPos;
                constrainPosition();
            }
            
            if (Mathf.Abs(velocity) <= 0.01f)
                velocity = 0;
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

        // The offset is measured from this recorded finger position, so each move places the panel
        // from the drag start and does not add up deltas.
        Vector3 fingerPosUnity = ScreenUtil.ToWorldPos(fingerPos);

        velocity = 0;
        _startFinger = fingerPosUnity;
        _startPos = transform.localPosition;

        dragging = true;
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
        if (!dragging)
            return;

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

        // The release position becomes the base the glide adds to.
        _startPos = transform.localPosition;

        dragging = false;
    }
    
    private void OnMoveComplete() {
        constrainPosition();
    }

    private void constrainPosition() {
        float newY;
        if(flipY) {
            // For example, with content 800 high and maxScroll 500, flipped y is kept in -300..0,
            // and unflipped y is kept in 0..300. Content shorter than maxScroll locks y at 0
            // either way.
            newY = Mathf.Clamp(transform.localPosition.y, Mathf.Min(0, maxScroll - content.bounds.size.y), 0);
        } else {
            newY = Mathf.Clamp(transform.localPosition.y, 0, Mathf.Max (0, content.bounds.size.y - maxScroll));
        }

        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
    }

    protected bool isPointInGrid(Vector2 fingerPos) {

        // With no frame collider, a finger anywhere counts as inside.
        if (colliderFrame == null)
            return true;

        if (ScreenUtil.IsOverContainer (colliderFrame.gameObject, fingerPos))
            return true;

        return false;
    }
}
