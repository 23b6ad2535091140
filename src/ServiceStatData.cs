/*
 * A plain holder for one stat row in the UI: name, current value, optional next value and icon,
 * colors, skill id, lock state and description. It is filled through constructors and public
 * fields, not from JSON.
 */
using DorvaDex.Data;
using UnityEngine;



public class ServiceStatData : ServiceData
{
	/// <summary>
	/// Leaves nextVal and icon null and sets the value color to white.
	/// </summary>
	public ServiceStatData(string name, string val)
	{
		this.name = name;
		this.val = val;
		nextVal = null;
        valueColor = Color.white;
	}

    public ServiceStatData(string name, string val, string nextVal, string icon = null)
	{
		this.name = name;
		this.val = val;
		this.nextVal = nextVal;
        this.icon = icon;
        this.valueColor = Color.white;
	}

	public string name;
	public string val;
    public string nextVal;
    public string icon;
    /// <summary>
    /// Neither constructor sets this, so it keeps the Color struct default until assigned.
    /// </summary>
    public Color color;
    public Color valueColor;
    public string skill_id;
    public bool isLocked;
    public string desc;
}
