/*
 * Grid cell that shows a unit thumbnail for a Card. Tapping it asks the owning CodexUnitPopup to
 * display that card, and a cell with no card ignores taps.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class CodexUnitBox : SwipeElement
{
	public UnitInfoThumbnail thumbnail;

	public CodexUnitPopup baseController;

	public bool IsReserve = false;

	protected Card _card = null;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;

		_card = data as Card;

		if (data == null)
		{
			thumbnail.Clear();
			return;
		}

		thumbnail.LoadCard(new ServiceCardData(_card.ID, null));
	}

	public void onUnitTapped()
	{
		if(_card == null)
			return;

		baseController.openUnitPopup(_card.ID);
	}
}
