using UnityEngine;

/*
 * CinematicElement
 * ----------------------------------
 * stub class that can be used to identify which elements need to be turned off for a cinematic
 */

public class CinematicElement : MonoBehaviour 
{
}
