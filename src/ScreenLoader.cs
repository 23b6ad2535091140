/*
 * Loads the scene named by ScreenToLoad as soon as it starts.
 */
using UnityEngine;

public class ScreenLoader : MonoBehaviour 
{
	public string ScreenToLoad = "BootLoader";

	#region Unity Methods

	void Start()
	{
		Application.LoadLevel(ScreenToLoad);
	}

	void Update()
	{
	}
	#endregion
}
