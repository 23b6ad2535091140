/*
 * Stretches a sliced sprite to the active camera's screen width, height or both, and keeps the
 * other dimension as it is. Resize returns false while the managers or the camera are not ready.
 * Awake and then Update retry every frame until one call succeeds.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Fit To Screen")]
public class FitToScreen : MonoBehaviour
{
    public tk2dSlicedSprite ResizeTarget;
	public bool FitWidth;
	public bool FitHeight;
	
	private bool _isDirty;

    void Awake()
    {
        _isDirty = !Resize();
    }

    void Start()
    {
    }

    void Update()
    {
        if (_isDirty)
        {
            _isDirty = !Resize();
        }
    }

    public bool Resize()
    {
        if (!DorvaDex.AbstractManagers.IsReady)
            return false;
            
        tk2dCamera camera = Managers.ScreenMgr.ActiveCamera;
        if (camera == null)
        {
            return false;
        }
        
        if (ResizeTarget == null)
        {
            // With no target assigned, falls back to a sliced sprite on this object.
            ResizeTarget = gameObject.GetComponent<tk2dSlicedSprite>();
        }

        float width = FitWidth ? camera.ScreenExtents.width : ResizeTarget.dimensions.x;
        float height = FitHeight ? camera.ScreenExtents.height : ResizeTarget.dimensions.y;
        ResizeTarget.dimensions = new Vector3(width, height);
        return true;
    }
}
