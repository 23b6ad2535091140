/*
 * Tells the player the sensor level a mission needs; the upgrade tap opens the base screen, adds a
 * sensor-upgrade parameter and closes.
 */
using UnityEngine;
public class SensorUpgradePopup : Popup
{
	public tk2dTextMesh sensorLabel;
	public void Refresh (int sensorLevel)
	{
		sensorLabel.text = "You must upgrade the Sensors to Level " + sensorLevel + " to begin this mission.";
	}

	public void OnUpgradeTapped () {
		Managers.ScreenMgr.NavigateTo (TScreen.Base, false, string.Empty);
		Managers.ScreenMgr.ScreenParams.Add("heliupgrade", UpgradeManager.SENSOR_UPGRADE.ToString());
		ClosePopup ();
	}
}
