using UnityEngine;

/*
 * TutorialHighlight
 * ----------------------------------
 * responsible for animating a tutorial highlight
 */

[AddComponentMenu("Tyrant/Tutorial/Tutorial Highlight")]
public class TutorialHighlight : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
}
