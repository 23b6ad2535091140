/*
 * Toggles a rarity filter on a unit grid. Choosing the active rarity again clears the filter,
 * which is stored as 0 and passed to the grid as null; any other value selects that rarity. The
 * grid is then reloaded and the indicator redrawn. SetRarity1 to SetRarity7 are argument-free
 * wrappers.
 */
using UnityEngine;

public class RarityFilter : MonoBehaviour
{
    public UnitGrid unitGrid;
    public RarityIndicator rarityIndicator;

    protected int rarity = 0;

    public void SetRarity(int rarity)
    {
        if (this.rarity == rarity)
        {
            this.rarity = 0;
            unitGrid.Rarity = null;
        }
        else
        {
            this.rarity = rarity;
            unitGrid.Rarity = this.rarity;
        }

        unitGrid.LoadInventory();
        // With 0 the indicator draws no icons.
        rarityIndicator.setRarity(this.rarity);
    }

    public void SetRarity1()
    {
        SetRarity(1);
    }

    public void SetRarity2()
    {
        SetRarity(2);
    }

    public void SetRarity3()
    {
        SetRarity(3);
    }

    public void SetRarity4()
    {
        SetRarity(4);
    }

    public void SetRarity5()
    {
        SetRarity(5);
    }

    public void SetRarity6()
    {
        SetRarity(6);
    }

    public void SetRarity7()
    {
        SetRarity(7);
    }
}
