/*
 * Multiplies the start size and speed of each particle system on this object and its children.
 * Calls compound, so setScale(2) twice gives four times.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour {
	public float scale = 1.0f;

	// Use this for initialization
	void Start () {
		setScale(scale);
	}
	
	public void setScale (float scale) {
		this.scale = scale;
		ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem particle in particleSystems){
			particle.startSize *= scale;
			particle.startSpeed *= scale;
		}
	}
}
