/*
 * Draws one filter option as a grid cell, asks the owning panel whether it is selected and whether
 * any owned unit has that skill, and forwards taps to the panel's toggle.
 */
using UnityEngine;

public class FilterOptionBox : GridElement
{
    public FilterSettingPanel settingPanel;
    public tk2dSprite icon;
    public GameObject highlight;
    public GameObject dimmer = null;
    
    private FilterOption filterOption;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;
        filterOption = (FilterOption) data;
        // The icon is looked up in the UI atlas first and taken from the card atlas when it is
        // absent there.
        if (Managers.Sprite.Lookup(TSprite.UI, filterOption.icon) != null)
        {
            Managers.Sprite.SwapSprite(icon, TSprite.UI, filterOption.icon);
        }
        else
        {
        Managers.Sprite.SwapSprite(icon, TSprite.Card, filterOption.icon);
        }
        highlight.SetActive(settingPanel.isOptionSelected(filterOption.id));
        if (dimmer != null) dimmer.SetActive(!settingPanel.IsSkillOwned(filterOption.id));
    }
    
    public void onTapped()
    {
        settingPanel.toggleSelection(filterOption.id);
    }
}
