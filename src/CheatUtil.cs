/*
 * Holds static debug and test settings. The VFX test name and the combat debug scene name are
 * saved in PlayerPrefs under the key constants. CardID and IsPlayerTurn are plain static
 * properties, so they last only while the app runs.
 */
using UnityEngine;

public class CheatUtil 
{
	public const string key_vfxNameForTesting = "vfxNameForTesting";
	public const string key_CombatDebugEnabled = "CombatDebugEnabled";
	public const string key_CombatDebugSceneName = "CombatDebugSceneName";
	
	public static string VFXNameForTesting
	{
		// Returns an empty string when the key has never been set.
		get { return PlayerPrefs.GetString(key_vfxNameForTesting, string.Empty); }
		set { PlayerPrefs.SetString(key_vfxNameForTesting, value); }
	}
	
	public static bool CombatDebugEnabled
	{
		get { return false; }
		set {  }
	}
	
	public static string CombatDebugSceneName
	{
		get { return PlayerPrefs.GetString(key_CombatDebugSceneName, string.Empty); }
		set { PlayerPrefs.SetString(key_CombatDebugSceneName, value); }
	}
	
    public static int CardID { get; set; }
    public static bool IsPlayerTurn { get; set; }
}
