/*
 * Slide grid of guild bonuses: setData converts the list into the grid's DataObject source and
 * flags it dirty, and drawing is left to the base SlideGrid.
 */
using UnityEngine;
using System.Collections.Generic;

using DorvaDex.Data;

public class BonusList : SlideGrid 
{
	private bool notifyTutorial = false;

	//------------------------------------------------------------------------------------
	private void Awake() {
	}
	//------------------------------------------------------------------------------------
	private void OnDestroy(){
	}

	//------------------------------------------------------------------------------------
	public void setData(List<ServiceGuildBonusData> data) {
		if (data != null) {
			_dataSource = DataObject.convertDataList<ServiceGuildBonusData>(data);
		}

		// The flag is set even for null input, and in that case the previous data source is kept.
		_dirty = true;
    }
	
	//------------------------------------------------------------------------------------
	protected override void Update() {
		base.Update();
	}
}
