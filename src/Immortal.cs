/*
 * Keeps its object alive across scene loads by passing itself to DontDestroyOnLoad in Awake.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Immortal")]
public class Immortal : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {

    }
}
