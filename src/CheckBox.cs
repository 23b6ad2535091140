/*
 * A tk2dButton that stores a selected flag and shows its check sprite only while that flag is
 * true.
 */
using UnityEngine;

/*
 * CheckBoxe
 * ----------------------------
 * interface to select and deselect checkboxes
 */

public class CheckBox : tk2dButton
{
	public tk2dSprite checkImage;

	protected bool selected = false;
	
	public void setSelected(bool selected)
	{
		this.selected = selected;
		checkImage.gameObject.SetActive(selected);
	}
	
	public bool isSelected()
	{
		return selected;
	}
}
