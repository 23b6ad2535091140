/// <summary>
/// Screens, one scene each under the same name. Battle is another name for Combat.
/// </summary>
public enum TScreen
{
	Base,
	Combat,
	Battle = Combat,
	DebugScreen,
	Guild,
	Map,
	ResetScreen,
	Transition
}
