using System;
using UnityEngine;

/// <summary>
/// Attach to objects that you want to double in size on phones 
/// </summary>

[AddComponentMenu("Tyrant/UI/Phone Double Size")]
public class PhoneDoubleSize : MonoBehaviour 
{
	
	public float scaleAmount = 1.5f;
	
	public static bool isPhone
	{
		get
		{
			if(Screen.dpi > 0)
			{
				// Screen diagonal in inches; 7 inches or less counts as a phone. A dpi of 0 or
				// less always counts as not a phone.
				float width = Screen.width/Screen.dpi;
				float height = Screen.height/Screen.dpi;
				double diagonal = Math.Sqrt(Math.Pow(width, 2)+Math.Pow(height, 2));
				return diagonal <= 7;
			}
			

			return false;
		}
	}
	
	void Awake() 
	{
		if (isPhone) 
		{
			ParticleSystem particles = GetComponent<ParticleSystem>();
			if (particles == null) 
			{
				gameObject.transform.localScale = new Vector3(scaleAmount, scaleAmount, 1);
			}
			else 
			{
				// Particle systems are enlarged through start size, because their transform scale
				// is left unchanged.
				particles.startSize *= scaleAmount;
			}
		}
	}


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
