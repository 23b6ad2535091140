/*
 * Shows a text and icon that drift and fade out, then deactivate. DoFloat sets the text and starts
 * two iTween tweens of equal length: a value tween whose updates set alpha, and a move whose
 * completion hides the object.
 */
using UnityEngine;
using System.Collections;

public class FloatText : MonoBehaviour
{
	public tk2dTextMesh TextSlot;
	public tk2dSprite icon;
	public float FloatSpeed;
	public float FloatX = 5;
	public float FloatY = 100;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}

	public void DoFloat(string text, Color color)
	{
		TextSlot.text = text;
		TextSlot.color = color;

		gameObject.SetActive(true);

		DoAnimation();
	}

	private void DoAnimation()
	{
		// Stopping any running tweens first lets a new call restart the float instead of running
		// alongside the old one.
		iTween.Stop(gameObject);

		Hashtable param = new Hashtable();
		param.Add("from", 1);
		param.Add("to", 0);
		param.Add("time", FloatSpeed);
		param.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, param);

		param = new Hashtable();
		param.Add ("x", FloatX);
		param.Add ("y", FloatY);
		param.Add ("easetype", "linear");
		param.Add ("time", FloatSpeed);
		param.Add ("oncomplete", "AnimationComplete");
		iTween.MoveBy(gameObject, param);
	}

	private void AnimationCallback(float newValue)
	{
		TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
		// The icon is reset to white, keeping only the faded alpha.
		icon.color = new Color(1, 1, 1, newValue);
	}

	private void AnimationComplete()
	{
		gameObject.SetActive(false);
	}
}
