/// <summary>
/// App-wide switches the build sets: the forced move to another app (GAME_FORCE_TRANSITION=1) and
/// that app's package.
/// </summary>
public class AppManager : GameManager
{
	public string ANDROID_BUNDLE = "";

	public bool FORCE_TRANSITION { get; set; } = System.Environment.GetEnvironmentVariable("GAME_FORCE_TRANSITION") == "1";
}
