/*
 * Each time it is enabled, writes "v" plus the client version into a text mesh on this object.
 */
using UnityEngine;

public class ClientVersionLabel : MonoBehaviour
{
	void OnEnable()
	{
        tk2dTextMesh versionLabel = gameObject.GetComponent<tk2dTextMesh>();
        if(versionLabel != null)
        {
            versionLabel.text = "v" + AppInfo.CLIENT_VERSION;
        }
    }
}
