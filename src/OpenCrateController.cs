/*
 * Spawns a visual effect loaded by resource path as a child of this object, and relays a display
 * signal through a settable callback. VFXName must be set before PlayVFX runs.
 */
using UnityEngine;

public class OpenCrateController : MonoBehaviour
{
    public System.Action Callback_DisplayUnit;

    string vfxName;
    public string VFXName
    {
        get { return vfxName; }
        set { vfxName = value; }
    }


    void DisplayUnit() {
        // Nothing happens when no callback is assigned.
        if (Callback_DisplayUnit!=null) Callback_DisplayUnit();
    }

    void PlayVFX()
    {
        GameObject vfxPrefab = Resources.Load(VFXName) as GameObject;
        GameObject vfx = Instantiate(vfxPrefab, transform.position, transform.rotation) as GameObject;
        vfx.transform.parent = this.transform;
        // After parenting, the local rotation is reset to the prefab's own, so the effect keeps
        // its authored orientation relative to this object.
        vfx.transform.localRotation = vfxPrefab.transform.localRotation;
    }
}
