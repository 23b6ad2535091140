/*
 * Floating combat text that turns to face the battle camera and shows a colored label with an
 * optional shadow and icon, then fades and drifts before it destroys itself. DoFloat sets the
 * content and starts two iTween tweens of the same length. One is a value tween that drives alpha
 * through AnimationCallback, and the other is a move whose completion destroys the object.
 */
using UnityEngine;
using System.Collections;

public class CombatFloatText : MonoBehaviour {

	public tk2dTextMesh TextSlot;
	public tk2dTextMesh ShadowSlot;
	public tk2dSprite sprite = null;

	public float FloatSpeed = 0.0f;
	public float FloatX = 5;
	public float FloatY = 50;

	public Transform battleCamera { get; set; }

	void Update(){
		if (battleCamera != null) {
			// Copies the camera's forward direction every frame so the text keeps facing the view.
			transform.rotation = Quaternion.LookRotation (battleCamera.forward);
		}
	}

	public void DoFloat(string text, Color color, string icon = null)
	{
		TextSlot.text = text;
		TextSlot.color = color;

		if(ShadowSlot != null)
			ShadowSlot.text = text;

		if(sprite != null)
		{
			if(icon != null)
			{
				Managers.Sprite.SwapSprite(sprite, TSprite.UI, icon);
				sprite.gameObject.SetActive(true);
			}
			else
			{
				sprite.gameObject.SetActive(false);
			}
		}

		DoAnimation();
	}

	private void DoAnimation()
	{
		// Stopping the running tweens keeps a repeated DoFloat from stacking animations on the
		// same object.
		iTween.Stop(gameObject);

		// fade
		Hashtable args = new Hashtable();
		// Alpha runs from 2 down to 0 over FloatSpeed seconds and reaches 1 halfway through.
		args.Add("from", 2);
		args.Add("to", 0);
		args.Add("time", FloatSpeed);
		args.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, args);

		args = new Hashtable();
		args.Add("x", FloatX);
		args.Add("y", FloatY);
		args.Add("easetype", "linear");
		args.Add("time", FloatSpeed);
		// The move destroys the object, not the fade. Both tweens use FloatSpeed, so they end
		// together.
		args.Add("oncomplete", "AnimationComplete");
		iTween.MoveBy(gameObject, args);	
	}

	void AnimationCallback(float newValue)
	{
		TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
		if(ShadowSlot != null)
		{
			ShadowSlot.color = new Color(ShadowSlot.color.r, ShadowSlot.color.g, ShadowSlot.color.b, newValue);
		}
	}

	void AnimationComplete()
	{
		Destroy(gameObject);
	}
}
