/*
 * Static bridge to native code. On Android it loads a Java plugin class, with the current Unity
 * activity, and uses it to post local notifications. On iOS it calls linked native functions for
 * the vendor and advertising identifiers, and it returns empty strings on other platforms. Both
 * Android handles are looked up lazily and cached in static fields.
 */
using UnityEngine;
using System;

public class ZaldatraPlugin
{
  static AndroidJavaClass _pluginClass;
  static AndroidJavaObject _unityActivity;

  /// <summary>
  /// Holds the first load failure so the class lookup isn't tried again, and GetPluginClass returns
  /// null from then on.
  /// </summary>
  static Exception _pluginError;

  static AndroidJavaClass GetPluginClass()
  {
    if (_pluginClass == null && _pluginError == null)
    {

      // JNI calls need the current thread attached to the Java VM before the class is created.
      AndroidJNI.AttachCurrentThread();
      try
      {
        _pluginClass = new AndroidJavaClass("com.calvelor.unityandroid.ZaldatraPlugin");
      }
      catch (Exception e)
      {
        _pluginError = e;
      }

    }
    return _pluginClass;
  }

  /// <summary>
  /// Reads UnityPlayer.currentActivity once and reuses it afterwards.
  /// </summary>
  static AndroidJavaObject GetUnityActivity()
  {
    if (_unityActivity == null)
    {
      AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      _unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
    return _unityActivity;
  }

  /// <summary>
  /// "__Internal" binds to functions linked statically into the iOS player.
  /// </summary>
  [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="_GetIDFV")]
  private static extern string _GetIDFV();

  [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="_GetIDFA")]
  private static extern string _GetIDFA();
 
  public static string GetIDFV()
  {
    if(Application.platform == RuntimePlatform.IPhonePlayer)
    {
      return _GetIDFV();
    }

    return string.Empty;
  }

  public static string GetIDFA()
  {
    if(Application.platform == RuntimePlatform.IPhonePlayer)
    {
      return _GetIDFA();
    }

    return string.Empty;
  }

  public static void SetLocalNotification(string title, string message, string icon)
  {
    Debug.Log("SET ANDROID NOTIFICATION");
    // Nothing is sent in the editor or when the plugin class failed to load. The log line is
    // printed in every case.
    if (!Application.isEditor && GetPluginClass() != null)
    {
      GetPluginClass().CallStatic("setLocalNotification", GetUnityActivity(), title, message, icon);
    }
  }
  
}
