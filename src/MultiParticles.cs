using UnityEngine;

public class MultiParticles : MonoBehaviour {
	public Material[] materials;
	protected ParticleSystem particleSystem;

	// Use this for initialization
	void Start () {
		particleSystem = gameObject.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame while playing, the renderer gets a random material from materials; an empty
		// array makes Random.Range return 0 and the index fails.
		if(particleSystem != null && particleSystem.isPlaying){
			int idx = Random.Range(0, materials.Length);
			particleSystem.renderer.material = materials[idx];
		}
	}
}
