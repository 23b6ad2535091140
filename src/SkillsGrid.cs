/*
 * Paged grid filled with one entry per skill ID from CardSkillFactory, in that order, and then
 * marked dirty so it redraws.
 */
using Tyrant.Data;

public class SkillsGrid : PagedGrid {

	public SkillsGrid() {}

	public void LoadSkills()
	{
		EmptyData();

		string[] skillIds = CardSkillFactory.GetSkillIDs();

		foreach (string id in skillIds)
		{
			SkillType skillType = Managers.Card.GetSkillTypeByID(id);
			AddData(skillType);
		}

		_dirty = true;
	}
}
