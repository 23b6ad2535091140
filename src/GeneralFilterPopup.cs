using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

/// <summary>
/// On Start, gives each filter panel a skill-type option list, and onReset clears all the panels
/// together.
/// </summary>
public class GeneralFilterPopup : MonoBehaviour
{
    public delegate void FilterCallback();
    
    [SerializeField] private UnitGrid unitGrid;
    public FilterSettingPanel[] settingPanels;
    public FilterCallback callback;
    
    void Start()
    {
        foreach (FilterSettingPanel sp in settingPanels)
        {
            // Each panel gets its own setting named Skill, typed by the panel's own filter type,
            // so selections are not shared between panels.
            sp.loadSetting(createSkillFilter(new FilterSetting("Skill", sp.FilterType)));
        }
    }
    
    private FilterSetting createSkillFilter(FilterSetting filter)
    {
        List<SkillType> skills = Managers.Card.GetAllSkills();
        foreach (SkillType skill in skills)
        {
            // Skill type id 0 is left out of the options.
            if (skill.SkillTypeID == "0") continue;
            filter.addOption(skill.SkillTypeID, skill.Icon, skill.Name);
        }
        return filter;
    }
    
    public void onReset()
    {
        foreach(FilterSettingPanel p in settingPanels)
        {
            p.resetSelection ();
        }
    }
}
