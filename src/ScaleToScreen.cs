/*
 * Scales ResizeTarget by screen width over native width, on both axes, so the aspect stays the
 * same. For example, 1536 over 1024 gives 1.5.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Scale To Screen")]
public class ScaleToScreen : MonoBehaviour {

    public tk2dSprite ResizeTarget;
    
    void Awake () {
        // This runs in Awake, so ScreenMgr's active camera must already exist.
        Resize();
    }
    
    void Start() {
    }
    
    void Update () {
    }
    
    void Resize() {
        tk2dCamera activeCamera = Managers.ScreenMgr.ActiveCamera;
        float xAmount = activeCamera.ScreenExtents.width / activeCamera.nativeResolutionWidth;
        float yAmount = xAmount;

        if(ResizeTarget == null) {
            Debug.Log("Error resizing");
            return;
        }
        ResizeTarget.scale = new Vector3(xAmount, yAmount, 1);
    }
}
