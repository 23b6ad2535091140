/*
 * Connects one filter setting to two grids: the icon grid shows the setting's options, and the
 * unit grid is narrowed by the skill types of the selected options. toggleSelection and
 * resetSelection update the setting first, redraw the icons, copy the change into the unit grid's
 * skillFilter for skill filters only, then reload the inventory. loadSetting must run before the
 * other methods, since they read the setting field.
 */
using UnityEngine;
using Tyrant.Data;
using System.Collections.Generic;

public class FilterSettingPanel : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh settingName;
    [SerializeField] private PagedGrid iconGrid;
	[SerializeField] private UnitGrid unitGrid;
    [SerializeField] private FilterSetting.Type filterType;
    
    protected FilterSetting setting;
    public FilterSetting.Type FilterType { get { return filterType; } }

    public void loadSetting(FilterSetting setting)
    {
        // A null setting leaves the previously loaded one in place.
        if (setting == null)
        {
            return;
        }
        this.setting = setting;
        iconGrid.EmptyData();
        iconGrid.RefreshData(setting.getOptions());
    }
    
    public void toggleSelection(string optionID)
    {
        bool nowSelected = setting.toggleSelection(optionID);
        iconGrid.ForceUpdate();
        switch (filterType)
        {
            case FilterSetting.Type.Skill:
                {
                    if (nowSelected)
                    {
                        // The option id is mapped to its skill type; rarity filters reach the
                        // reload below without touching skillFilter.
                        unitGrid.skillFilter.Add(Managers.Card.GetSkillTypeByID(optionID));
                    }
                    else
                    {
                        unitGrid.skillFilter.Remove(Managers.Card.GetSkillTypeByID(optionID));
                    }
                }
                break;
            default:
                break;
        }
        unitGrid.LoadInventory();
    }
    
    public bool isOptionSelected(string optionID)
    {
        return setting.isOptionSelected(optionID);
    }
    
    /// <summary>
    /// Clears the setting's list and, for a skill filter, the unit grid's skillFilter, and shows
    /// the unit grid again.
    /// </summary>
    public void resetSelection()
    {
        setting.resetSelection();
        iconGrid.ForceUpdate();
        if (filterType == FilterSetting.Type.Skill)
        {
            unitGrid.skillFilter.Clear();
        }
        unitGrid.LoadInventory();
    }

    /// <summary>
    /// Scans every inventory card at its level, collects the skill types into a set, then tests the
    /// option's type; the set is rebuilt on each call.
    /// </summary>
    public bool IsSkillOwned(string optionID)
    {
        HashSet<SkillType> skillsOwned = new HashSet<SkillType>();
        foreach (ServiceCardData scd in Managers.Deck.Inventory)
        {
            foreach (CardSkill cs in Managers.Card.GetCardByID(scd.CardID).getLevel(scd.Level).Skills)
            {
                skillsOwned.Add(Managers.Card.GetSkillTypeByID(cs.SkillID));
            }
        }

        SkillType skillType = Managers.Card.GetSkillTypeByID(optionID);
        return skillsOwned.Contains(skillType);
    }
}
