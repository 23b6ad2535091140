/*
 * Jitters the object's local position on all three axes around the origin, shrinking the range
 * linearly to zero over the given duration, then snaps back to zero; a new Shake call restarts it.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour 
{
    float shakeAmount;
    float shakeDecay;
    float duration;

    public void Shake( float amount, float duration )
	{
        shakeAmount = amount;
        this.duration = duration;
        shakeDecay = shakeAmount/duration;
	}
	
	void Update () 
	{
		if (shakeAmount <= 0f)
			return;
		
		transform.localPosition = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
		shakeAmount -= shakeDecay*Time.deltaTime;
	
		if (shakeAmount <= 0f)
			transform.localPosition = Vector3.zero;		
	}
}
