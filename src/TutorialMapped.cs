/*
 * Unity MonoBehaviour with empty Start and Update callbacks, so attaching it adds no behavior.
 */
using UnityEngine;

public class TutorialMapped : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
