/*
 * Plain data for one selectable filter choice: its id, icon and name.
 */
using UnityEngine;

public class FilterOption : DorvaDex.Data.DataObject
{
    public string id;
    public string icon;
    public string name;
}
