/*
 * Spins the object one full turn around its right axis when a tap ray hits it. OnEnable and
 * OnDisable attach and detach the tap handler, and isInRoll blocks new rolls while the Roll
 * coroutine runs. Disabling stops the roll and restores the rotation saved in Awake.
 */
using UnityEngine;
using System.Collections;
using Zaldatra.Utils;

public class BarrelRoll : MonoBehaviour
{
    private bool isInRoll = false;
    public float RollSpeed = 500;

    private WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

    Quaternion _rotation;

    void Awake()
    {
        _rotation = transform.rotation;
    }

    void FingerGestures_OnTap(Vector2 fingerPosition)
    {
        if (!isInRoll)
        {
            foreach (var camera in Camera.allCameras)
            {
                Ray ray = camera.ScreenPointToRay(fingerPosition);
                RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
                foreach (var hit in hits)
                {
                    // The first hit on this object in any camera starts one roll and returns.
                    if (hit.collider.gameObject == gameObject)
                    {
                        StartCoroutine(Roll());
                        return;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        FingerGestures.OnTap += FingerGestures_OnTap;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        FingerGestures.OnTap -= FingerGestures_OnTap;
        transform.rotation = _rotation;
        isInRoll = false;
    }

    private IEnumerator Roll()
    {
        isInRoll = true;
        float angle = 360;
        Vector3 direction = transform.right;
        // The turn overshoots to at least 380 degrees, then returns at a quarter of RollSpeed to a
        // net 360. The clamp makes the final step the exact remainder: angle -1 with step -2
        // becomes step -1.
        while (angle > -20)
        {
            float rot = Time.deltaTime * RollSpeed;
            angle -= rot;
            transform.Rotate(direction, rot);
            yield return endOfFrame;
        }

        while (angle < 0)
        {
            float rot = Time.deltaTime * -RollSpeed*.25f;
            rot = (angle - rot > 0 ? angle : rot);
            angle -= rot;
            transform.Rotate(direction, rot);
            yield return endOfFrame;
        }
        Managers.Achievement.recordBarrelRoll();
        isInRoll = false;
    }
}
