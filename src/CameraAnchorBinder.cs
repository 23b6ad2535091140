/*
 * On wake, binds a tk2dCameraAnchor on the same object to the screen manager's active camera, and
 * does nothing when no such anchor exists.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Camera Anchor Binder")]
public class CameraAnchorBinder : MonoBehaviour
{
	void Awake()
	{
        tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if(cameraAnchor != null)
        {
            cameraAnchor.AnchorCamera = Managers.ScreenMgr.ActiveCamera.camera;
        }
	}
	
    void Start()
    {
   	}

    void Update()
    {
    }
}
