/*
 * Fills one grid cell from a GachaUnit. It shows the unit's thumbnail, marks the cell complete
 * once the pulled count reaches its maximum, drives an optional progress bar, and swaps in a badge
 * chosen by the label type. UpdateElement must run before a tap does anything, because
 * onUnitTapped uses the unit stored there to open that unit's info popup.
 */
using DorvaDex.Data;
using System;

public class GachaGridBox : SwipeElement
{
	public GeneralThumbnail thumbnail;
	public tk2dSprite completedPicture;
	public tk2dTextMesh nameLabel;
	public ProgressBar progressBar;
	public HomeBaseController baseController;
	public UnityEngine.Transform specialLabelParent;
	public UnityEngine.GameObject newSkillTemplate;
	protected UnityEngine.GameObject specialLabel;
	protected GachaUnit gachaUnit;
	
	public override void UpdateElement(int index, DataObject data)
	{
		this._index = index;
		// The cast gives null for any other DataObject type, and the lines below then dereference
		// it, so callers must pass a GachaUnit.
		this.gachaUnit = (data as GachaUnit);
		this.setLabel(this.gachaUnit.labelType);
		Tyrant.Data.Card card = Managers.Card.GetCardByID(this.gachaUnit.unitID);
		this.thumbnail.setUnit(card.ID);
		// Example: num 3 and max 3 show the completed picture, while num 2 and max 3 hide it.
		this.completedPicture.gameObject.SetActive(this.gachaUnit.num >= this.gachaUnit.max);
		if (this.progressBar)
		{
			this.progressBar.SetValue(this.gachaUnit.num, this.gachaUnit.max);
			this.progressBar.Refresh();
		}
	}
	
	private void setLabel(int label)
	{
		// The old badge is destroyed on every refresh, so a reused cell never keeps the badge of
		// its previous unit.
		if (this.specialLabel != null)
		{
			UnityEngine.Object.Destroy(this.specialLabel);
		}
		UnityEngine.GameObject template = null;
		if (label == 1)
		{
			template = this.newSkillTemplate;
		}
		if (template == null)
		{
			return;
		}
		this.specialLabel = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(template);
		this.specialLabel.transform.parent = this.specialLabelParent;
		this.specialLabel.transform.localPosition = UnityEngine.Vector3.zero;
	}
	
	public void onUnitTapped()
	{
		if (this.gachaUnit == null)
		{
			return;
		}
		Managers.ScreenMgr.InfopediaPopup.OpenUnit(this.gachaUnit.unitID);
	}
}
