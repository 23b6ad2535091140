using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Init/Platform Setup")]
public class PlatformSetup : MonoBehaviour 
{
	void Start () 
	{
		// Default is "1x" which is used if the current resolution has no displayed sprite.
		tk2dSystem.CurrentPlatform = "1x";


        // amazon
		if(AppInfo.IsAmazonBuild)
		{
			// Calls Android through JNI to allow landscape in both directions via the sensor.
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass javaClass = new AndroidJavaClass("android.content.pm.ActivityInfo"); // Get the activity info for the correct rotation in landscape (left or right)
			int SCREEN_ORIENTATION_SENSOR_LANDSCAPE = javaClass.GetStatic<int>("SCREEN_ORIENTATION_SENSOR_LANDSCAPE");
			
			activity.Call("setRequestedOrientation", SCREEN_ORIENTATION_SENSOR_LANDSCAPE);
		}

		// Loads the next scene on every build, Amazon or not.
		Application.LoadLevel("PreloadScreen");
	}
	
	/*
	 * Kongregate must wait for a callback from JS before moving on.
	 */
	#region Kong

	private IEnumerator RunKongregateCheck()
	{
			KongJSGameObject.KongAvailableCheck(this.gameObject, "KongAvailableCallback");
			Debug.Log("Waiting on Kongregate Check");
			
			// This is necessary for callback to be received.
			while(!KongJSGameObject.HasCheckedForKong)
			{
				yield return null;
			}
			
			Debug.Log("Kongregate Check complete");
			Application.LoadLevel("BootLoader");
	}
	
	protected void KongAvailableCallback(object returnValue)
	{
		Debug.Log("KONG available callback=" + returnValue);
		KongJSGameObject.SetIsKongAvailable(returnValue);
	}
	#endregion
}
