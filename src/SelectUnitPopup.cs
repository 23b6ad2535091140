/*
 * Lists the player's units of one type. When one is tapped, it stores that unit's index, closes,
 * and invokes the callback given to openUnitPopup, which can read the choice back through
 * getUnitIndex.
 */
using UnityEngine;

public class SelectUnitPopup : Popup
{
    public HomeBaseController controller;
    public UnitGrid reservesGrid;
    public tk2dTextMesh label;
    public System.Action selectionCallback;

    protected int unit_index;

    public void openUnitPopup(int unit_id, string name, System.Action selectionCallback)
    {
        reservesGrid.LoadUnitsOfType(unit_id);
        label.text = name;
        this.selectionCallback = selectionCallback;
        OpenPopup();
    }

    public void onUnitTapped(int unit_index)
    {        
        this.unit_index = unit_index;
        ClosePopup();
        selectionCallback();
    }

    public int getUnitIndex()
    {
        return unit_index;
    }
}
