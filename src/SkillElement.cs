/*
 * Grid cell that shows a skill's icon, name and description, or blanks them when the data is not a
 * SkillType.
 */
using UnityEngine;
using Tyrant.Data;

public class SkillElement : GridElement
{
	public tk2dSprite Icon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;

	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		base.UpdateElement(index, data);

		SkillType sType = data as SkillType;

		if (sType != null)
		{
			// Icon sprite names carry a " 1" suffix, the same one UnitStatPanel adds in addSkill.
			Icon.SetSprite(sType.Icon + " 1");
			Name.text = sType.Name;
			Description.text = sType.Desc;
		}
		else
		{
			Icon.SetSprite(0);
			Name.text = string.Empty;
			Description.text = string.Empty;
		}
	}
}
