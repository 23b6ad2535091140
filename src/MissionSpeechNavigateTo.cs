/// <summary>
/// MissionSpeechLine.Navigate values; 0 (no "navigate" key) navigates nowhere.
/// </summary>
public enum MissionSpeechNavigateTo
{
	None = 0,
	Combat = 1,
	Map = 2
}
