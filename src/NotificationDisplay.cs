/*
 * Shows a one-off message, fades its text out, and then destroys the whole notification object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/UI/Notification Display")]
public class NotificationDisplay : MonoBehaviour {
	public tk2dSlicedSprite BackgroundFrame;
	public tk2dTextMesh     MessageSlot;
	public bool				AutoSize = true; 

	public float			Padding = 10.0f;
	
	// Use this for initialization
	void Start () {
	
	}


	public void Notify(string message, float delay, float fadeTime){
		MessageSlot.text = message;
		// Commit rebuilds the text mesh with the new string.
		MessageSlot.Commit();
		
		if(AutoSize){
			Vector3 textBounds = MessageSlot.GetComponent<MeshFilter>().sharedMesh.bounds.size;
		}
		
		DoFade(delay, fadeTime);
	}


	/// <summary>
	/// iTween runs a value from 1 to 0 over fadeTime, after delay seconds. Each step calls
	/// FadeToBlackCallBack, which writes the value into the text alpha, and the end calls
	/// FadeToBlackComplete.
	/// </summary>
	private void DoFade(float delay, float fadeTime){
		Hashtable args = new Hashtable();
		args.Add("from", 1);
		args.Add("to", 0);
		args.Add("time", fadeTime);
		args.Add("delay", delay);
		args.Add("onupdate", "FadeToBlackCallBack");
		args.Add("oncomplete", "FadeToBlackComplete");	
		
		iTween.ValueTo(gameObject, args);
	}

	private void FadeToBlackCallBack(float newValue){
		MessageSlot.color = new Color(MessageSlot.color.r, MessageSlot.color.g, MessageSlot.color.b, newValue);
	}

	private void FadeToBlackComplete(){
		Destroy(gameObject);
	}
}
