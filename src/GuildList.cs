/*
 * Grid of guilds that tags every guild with a button mode (apply, accept or view) before showing
 * it. It shows a "none" label when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class GuildList : SlideGrid 
{
	public const int TYPE_APPLY = 1;
	public const int TYPE_ACCEPT = 2;
	public const int TYPE_VIEW = 3;

	public tk2dTextMesh none;

	#region Unity Methods

	void Awake()
	{
	}

	void OnDestroy()
	{
	}
	#endregion
	#region Default SlideGrid Methods

	protected override void UpdateElements()
	{
		base.UpdateElements();

		if(_dataSource.Count == 0){
			none.gameObject.SetActive(true);
		}
		else
			none.gameObject.SetActive(false);

	}
	#endregion


	public void setData(List<ServiceGuildData> guilds, int mode)
	{
		// A null list leaves the previous data in place.
		if(guilds == null)
			return;

		// ensure that guilds have default mode
		foreach(ServiceGuildData guild in guilds)
		{
			guild.mode = mode;
		}
		
		_dataSource = DataObject.convertDataList<ServiceGuildData>(guilds);
		_dirty = true;
	}
}
