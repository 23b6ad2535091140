/// <summary>
/// App-wide switches the build sets: the forced move to another app and that app's package.
/// </summary>
public class AppManager : GameManager
{
	public string ANDROID_BUNDLE = "";

	public bool FORCE_TRANSITION { get; set; }
}
