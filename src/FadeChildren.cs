/*
 * Fades the alpha of every tk2d sprite and text mesh under this object with an iTween value tween,
 * keeping each colour's RGB. The tween calls setAlpha on each update. When it finishes, it sends
 * the message set by setCallback to that target. If no callback is set and hideOnFinish is true,
 * it deactivates this object through hide instead.
 */
using System.Collections;
using UnityEngine;

/*
 * FadeChildren
 * ------------------------------------
 * Iterates through child object sprites and performs an alpha fade
 */

public class FadeChildren : MonoBehaviour
{
	protected GameObject fadeCallback;
	protected string fadeMessage;

	public void setCallback(GameObject fadeCallback, string fadeMessage)
	{
		this.fadeCallback = fadeCallback;
		this.fadeMessage = fadeMessage;
	}
	
	public void setAlpha(float alpha)
	{
		// iterate through children
		tk2dBaseSprite[] sprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>();
		// Children are looked up again on every update, so ones added during a fade are faded too.
		foreach(tk2dBaseSprite sprite in sprites)
		{
			// set the alpha
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		
		tk2dTextMesh[] textMeshes = gameObject.GetComponentsInChildren<tk2dTextMesh>();
		foreach(tk2dTextMesh label in textMeshes)
		{
			// set the alpha
			label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
			
		}
	}
	
	public void fade(float fromAlpha, float toAlpha, float time, bool hideOnFinish = false)
	{
		// An inactive object gets no tween, so neither the callback nor hide fires.
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
		// fade from transparent to solid
		Hashtable args = new Hashtable();
		args.Add("from", fromAlpha);
		args.Add("to", toAlpha);
		args.Add("time", time);
		args.Add("onupdate", "setAlpha");
		
		// A registered callback takes precedence, and hideOnFinish is ignored while fadeCallback
		// is set.
		if(fadeCallback != null)
		{
			args.Add("oncomplete", fadeMessage);
			args.Add("oncompletetarget", fadeCallback);
		}
		else if(hideOnFinish)
		{
			args.Add("oncomplete", "hide");
			args.Add("oncompletetarget", this.gameObject);
		}
		
		iTween.ValueTo(this.gameObject, args);		
	}
	
	public void hide()
	{
		this.gameObject.SetActive(false);
	}
}
