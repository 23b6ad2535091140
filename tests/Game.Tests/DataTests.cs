/*
 * Checks the static data that World.Boot loads: card stats for each level, skill values and names,
 * an unknown card ID, and the first tutorial's steps and completion rule.
 */
using Tyrant.Data;
using Xunit;

namespace Game.Tests
{
	/// <summary>The static game data, read from src/Resources by the managers at start.</summary>
	public class DataTests
	{
		[Fact]
		public void CardsLoadAndUpgradesInheritWhatTheirXmlOmits()
		{
			World.Boot();
			Card scout = Managers.Card.GetCardByID(2);
			Assert.Equal("Scout", scout.Name);
			Assert.Equal(3, scout.maxLevel);
			// Level 2 gives only health; level 3 only attack and skills.
			Assert.Equal(new[] { 1, 4, 2 }, new[] { Managers.Card.getCardAttack(2, 2), Managers.Card.getCardHealth(2, 2), Managers.Card.getCardAttack(2, 3) });
			// Health at level 3 is still 4, as at level 2, so a level that sets no health keeps
			// the previous level's value.
			Assert.Equal(4, Managers.Card.getCardHealth(2, 3));
			Assert.Equal(1, Managers.Card.getCardSkillValue(2, 2, "evade"));
			Assert.Equal(1, Managers.Card.getCardSkillValue(2, 3, "counter"));
			Assert.Equal("Evade", Managers.Card.getSkillName("evade"));
			// An ID with no card gives null instead of throwing.
			Assert.Null(Managers.Card.GetCardByID(999));
		}

		[Fact]
		public void TutorialsLoadWithStepsAndCompletion()
		{
			World.Boot();
			Tutorial tutorial = Managers.Tutorial.CurrentTutorial;
			Assert.Equal(1, tutorial.ID);
			Assert.Equal(3, tutorial.Steps.Count);
			Assert.Equal("completedMission", tutorial.Completion[0].ID);
			// A completion entry without a popup reads as empty text rather than null.
			Assert.Equal("", tutorial.Completion[0].Popup);
			Assert.NotEmpty(tutorial.Steps[0].Messages);
		}
	}
}
