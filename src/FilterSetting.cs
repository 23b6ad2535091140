/*
 * Holds one filter's options and the ids currently selected. addOption appends options, which are
 * handed to grids as generic data objects. Selections are a list toggled per id, so toggling never
 * adds the same id twice, and the count equals the number of distinct ids chosen.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;

public class FilterSetting
{
    public enum Type
    {
        Rarity,
        Skill
    }

    protected string name;
    protected Type category;
    protected List<FilterOption> options;
    protected List<string> selections;

    public FilterSetting(string name, Type type)
    {
        this.name = name;
        category = type;
        options = new List<FilterOption>();
        selections = new List<string>();
    }

    public string Name
    {
        get { return name; }
    }

    public Type Category
    {
        get { return category; }
    }

    public void addOption(string id, string icon, string name)
    {
        FilterOption option = new FilterOption();
        option.id = id;
        option.icon = icon;
        option.name = name;
        options.Add(option);
    }

    public List<DataObject> getOptions()
    {
        return DataObject.convertDataList<FilterOption>(options);
    }

    public bool isOptionSelected(string optionID)
    {
        return selections.Contains(optionID);
    }

    /// <summary>
    /// Returns the new state: true when the id was added, false when it was removed; toggling the
    /// same id twice leaves the list as it was.
    /// </summary>
    public bool toggleSelection(string optionID)
    {
        if (isOptionSelected(optionID))
        {
            selections.Remove(optionID);
            return false;
        }
        else
        {
            selections.Add(optionID);
            return true;
        }
    }
    
    public void resetSelection()
    {
        selections.Clear();
    }
    
    public int getNumSelections()
    {
        return selections.Count;
    }
}
