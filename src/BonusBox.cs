/*
 * Renders one guild bonus row in a swipe list: UpdateElement casts the row's DataObject to
 * ServiceGuildBonusData and sets its title, value, label colours and indicator sprite.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Utils;

public class BonusBox : SwipeElement {
	[SerializeField]
	private string activeBonusSpriteName = null;
	[SerializeField]
	private string inactiveBonusSpriteName = null;

	[SerializeField]
	private tk2dBaseSprite indicatorSprite = null;
	[SerializeField]
	private tk2dTextMesh nameLabel = null;
	[SerializeField]
	private tk2dTextMesh valueLabel = null;

	public GuildController guildController;

	//------------------------------------------------------------------------------------
	public override void UpdateElement(int index, DataObject data) {
		_index = index;

		ServiceGuildBonusData bonus = data as ServiceGuildBonusData;
		
		nameLabel.text = bonus.Title;
		valueLabel.text = bonus.Value;

		nameLabel.color = bonus.isActive ? Color.green : Color.grey;
		// The value turns white once the guild's active member count reaches the bonus's
		// requirement. A bonus needing 5 stays grey while 4 members are active.
		valueLabel.color = bonus.numActiveMembers <= Managers.Guild.getNumActiveMembers() ? Color.white : Color.grey;

		Managers.Sprite.SwapSprite(indicatorSprite, TSprite.UI, (bonus.isActive ? activeBonusSpriteName : inactiveBonusSpriteName));
	}
}
