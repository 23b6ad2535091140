using UnityEngine;
using DorvaDex.Data;
using Tyrant.Data;

public class InfoSkillElement : SwipeElement
{
	public tk2dSprite Icon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;
	
	private SkillType _skillType;
	
	public override void UpdateElement(int index, DataObject data)
	{
		base.UpdateElement( index, data );
		// Data that is not a SkillType clears the cell: the sprite goes to index 0 and both texts
		// become empty.
		SkillType skillType = data as SkillType;
		
		if (skillType != null)
		{
			Icon.SetSprite(skillType.Icon + " 1");
			Name.text = skillType.Name;
			Description.text = skillType.Desc;
		} else {
			Icon.SetSprite(0);
			Name.text = string.Empty;
			Description.text = string.Empty;
		}
	}
	
	public override void OnTapped()
    {
		Debug.Log("View " + name);
    }
}
