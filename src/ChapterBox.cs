using UnityEngine;

/*
* ChapterBox
* ----------------------------------
* attached to the UI panel responsibile for displaying the "you must complete chapter x" overlay
*/
public class ChapterBox: MonoBehaviour
{
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh descLabel;
	
	public FadeChildren fader;
	
	public void open(string title, string desc, float fadeTime)
	{
		// initialize
		titleLabel.text = title;
		descLabel.text = desc;
		
		gameObject.SetActive(true);
		// The object is activated before fading, because FadeChildren.fade does nothing on an
		// inactive object.
		fader.fade(0.0f, 1.0f, fadeTime, false);
	}
	
	public void close(float fadeTime)
	{
		// Passing true deactivates the box after the fade, unless the fader has a callback set.
		fader.fade(1.0f, 0.0f, fadeTime, true);
	}
}
