/*
 * Keeps the reserve unit grid current. It reloads on enable, on open, and on every DECK_UPDATED
 * message while active, and it unsubscribes on disable.
 */
using UnityEngine;
using DorvaDex.Data;

public class ReserveUnitPopup : Popup
{
    public UnitGrid unitGrid;

    public void OnEnable()
    {
        Messenger.AddListener("DECK_UPDATED", onInventoryUpdated);
        onInventoryUpdated();
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("DECK_UPDATED", onInventoryUpdated);
    }

    public new void OpenPopup()
    {
        base.OpenPopup();
        unitGrid.LoadInventory();
    }

    public void onInventoryUpdated()
    {
        unitGrid.LoadInventory();
    }
}
