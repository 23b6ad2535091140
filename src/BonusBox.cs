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

		ServiceGuildBonusData d = data as ServiceGuildBonusData;
		
		nameLabel.text = d.Title;
		valueLabel.text = d.Value;

		nameLabel.color = d.isActive ? Color.green : Color.grey;
		// The value turns grey while the guild has fewer active members than the bonus needs; an
		// equal count counts as met.
		valueLabel.color = d.numActiveMembers <= Managers.Guild.getNumActiveMembers() ? Color.white : Color.grey;

		Managers.Sprite.SwapSprite(indicatorSprite, TSprite.UI, (d.isActive ? activeBonusSpriteName : inactiveBonusSpriteName));
	}
}
