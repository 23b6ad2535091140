using System.Collections.Generic;

/// <summary>
/// The player's item stock (equipment and fusion parts) as the server last sent it.
/// </summary>
public class InventoryManager : GameManager
{
	private List<ServiceInventoryData> _inventory = new List<ServiceInventoryData>();

	public void setInventory(List<ServiceInventoryData> inventory)
	{
		_inventory = inventory;
	}

	public int getNumOwned(int itemID)
	{
		foreach (ServiceInventoryData item in _inventory)
		{
			if (item.ItemID == itemID)
			{
				return item.NumOwned;
			}
		}
		return 0;
	}

	/// <summary>
	/// How many of the player's units have this equipment on.
	/// </summary>
	public int getNumUsed(int equipmentID)
	{
		int used = 0;
		foreach (ServiceCardData card in Managers.Deck.Inventory)
		{
			if (card.EquipmentID == equipmentID)
			{
				used++;
			}
		}
		return used;
	}
}
