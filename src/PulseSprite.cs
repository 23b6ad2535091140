/*
 * Pulses the alpha of a sprite; a PulseSpeed of 0 turns the pulse off.
 */
using UnityEngine;

public class PulseSprite : MonoBehaviour {
	public tk2dBaseSprite sprite;
	public float PulseSpeed = 0;
	public float PulseAmplitude = 0.5f;
	
	virtual protected void Update() {
		if (sprite != null && PulseSpeed > 0) {
			// Alpha swings between 0 and PulseAmplitude, for example 0 to 0.5 by default.
			float pulse = PulseAmplitude * (0.5f + Mathf.Sin (Time.time*PulseSpeed) / 2);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, pulse);
		}
	}

	public void clear(){
		if(sprite!=null)
			sprite.color = Color.white;
	}
}
