/*
 * Grid of guild members whose setData replaces the data source and marks it dirty for redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class MemberList : SlideGrid 
{
	bool notifyTutorial = false;

	#region Unity Methods
	
	private void Awake()
	{
		
	}

	#region Initialization Methods


	private void OnDestroy()
	{
		
	}
	#endregion

	#endregion

	#region Default SlideGrid Methods

	public void setData(List<ServiceGuildMemberData> data)
	{
		// The converted list replaces any earlier data rather than adding to it.
		_dataSource = DataObject.convertDataList<ServiceGuildMemberData>(data);
		_dirty = true;
	}

	protected override void Update()
	{
		base.Update();
	}
	#endregion
}
