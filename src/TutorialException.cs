using UnityEngine;

/*
 * TutorialException
 * ----------------------------------
 * links a specific scene object to a blob of data that describes how
 * the tutorial should deal with it... useful for pieces that need to
 * work a little differently
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Exception")]
public class TutorialException : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
}
