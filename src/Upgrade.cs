/// <summary>
/// Building ids (HelicarrierButton.HELI_*) and upgrade definition ids (UpgradeManager.*_UPGRADE)
/// under the names the base screens use.
/// </summary>
public static class Upgrade
{
	public const int HQ = HelicarrierButton.HELI_GENERATOR;
	public const int BARRACKS = HelicarrierButton.HELI_SQUADS;
	public const int ENGINEERING = HelicarrierButton.HELI_RESEARCH;
	public const int ARMORY = HelicarrierButton.HELI_ARMORY;
	public const int GUILD = HelicarrierButton.HELI_COMMAND;

	public const int STORAGE_UPGRADE_ID = UpgradeManager.STORE_UPGRADE;
	public const int MONEY_GENERATOR_UPGRADE_ID = UpgradeManager.BANK_UPGRADE;
	public const int HEALTH_UPGRADE_ID = UpgradeManager.REPAIRBAY_UPGRADE;
	public const int SQUAD_SIZE_UPGRADE_ID = UpgradeManager.SQUAD_UPGRADE;
	public const int HELIPAD_UPGRADE_ID = UpgradeManager.SENSOR_UPGRADE;
}
