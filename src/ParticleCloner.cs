/*
 * At start, adds one copy of baseParticleSystem for each material, under the same parent and at
 * the same position, each drawing with its own material.
 */
using UnityEngine;

public class ParticleCloner : MonoBehaviour {
	public Material[] materials;
	public ParticleSystem baseParticleSystem;
	

	// Use this for initialization
	void Start () {
		foreach(Material material in materials){
			ParticleSystem newPS = Instantiate(baseParticleSystem) as ParticleSystem;
			newPS.transform.parent = baseParticleSystem.transform.parent;
			newPS.transform.position = baseParticleSystem.transform.position;
			newPS.renderer.material = material;
		}
	}
}
