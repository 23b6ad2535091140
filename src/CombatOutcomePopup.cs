using UnityEngine;

/// <summary>
/// End of a battle: victory or defeat, the rewards and the server's battle message. Confirming it
/// broadcasts COMBAT_OUTCOME_CONFIRMED.
/// </summary>
public class CombatOutcomePopup : Popup
{
	public RewardDisplay Rewards;
	public tk2dTextMesh ConfirmLabel;

	public void ShowVictory(ServiceRewardData rewards)
	{
		show("Victory!", rewards.Message, null, rewards);
	}

	/// <summary>
	/// The battle message, when there is one, replaces the reward message and names the button.
	/// </summary>
	public void ShowDefeat(ServiceRewardData rewards, ServiceBattleMessage message)
	{
		if (message != null)
		{
			show("Defeat", message.message, message.buttonLabel, rewards);
		}
		else
		{
			show("Defeat", rewards.Message, null, rewards);
		}
	}

	private void show(string title, string detail, string buttonLabel, ServiceRewardData rewards)
	{
		OpenPopup(title, detail);
		ConfirmLabel.text = string.IsNullOrEmpty(buttonLabel) ? "OK" : buttonLabel;
		Rewards.Refresh(rewards.Cards, rewards.Gold, rewards.ArenaRating, rewards.TrophyRating, rewards.SP, rewards.Items);
	}

	public void OKButtonTapped()
	{
		ClosePopup();
		Messenger.Broadcast("COMBAT_OUTCOME_CONFIRMED");
	}

	/// <summary>
	/// The button by the scrap (SP) gained goes back to base at once, past the level-up popup.
	/// </summary>
	public void SPButtonTapped()
	{
		ClosePopup();
		Messenger.Broadcast("COMBAT_SP_GAIN_CONFIRMED");
	}
}
