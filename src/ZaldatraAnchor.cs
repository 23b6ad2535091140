/*
 * On each enable, moves this object to the lower-left corner of its parent renderer's bounds,
 * keeping its own z.
 */
using UnityEngine;

public class ZaldatraAnchor : MonoBehaviour {

    void OnEnable()
    {
        var parentRenderer = transform.parent.GetComponent<Renderer>();
        transform.position = new Vector3(parentRenderer.bounds.min.x, parentRenderer.bounds.min.y, transform.position.z);
    }

    
}
