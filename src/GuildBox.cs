/*
 * Guild row for a grid. UpdateElement fills in name, leader, total rating and member count from
 * ServiceGuildData. A tap opens the confirm popup to apply to the guild or accept its invite,
 * depending on the row's mode.
 */
using UnityEngine;

using DorvaDex.Data;

public class GuildBox : GridElement {
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh leaderNameLabel;
	public tk2dTextMesh numMembersLabel;

	public GuildController guildController;

	private string guild_id;
	private ServiceGuildData boxData;
	//------------------------------------------------------------------------------------
	public override void UpdateElement(int index, DataObject data) {
		_index = index;

		boxData = data as ServiceGuildData;
		// The id is cached for the confirm callbacks.
		guild_id = boxData.guild_id;

		// Ranked rows get a prefix: rank 3 of "Wolves" shows "3. Wolves", while a rank of 0 or
		// below shows the bare name.
		if (boxData.rank > 0) {
			nameLabel.text = "" + boxData.rank + ". " + boxData.name;
		}else {
			nameLabel.text = "" + boxData.name;
		}
		nameLabel.Commit();
		
		leaderNameLabel.text = "Leader: " + boxData.leaderName;
		leaderNameLabel.Commit();
		
		ratingLabel.text = "" + boxData.totalRating.ToString("n0");
		ratingLabel.Commit();
		
		// Shows, for example, "12/20 members".
		numMembersLabel.text = "" + boxData.numMembers + "/" + boxData.maxMembers + " members";
		numMembersLabel.Commit();
	}


	//------------------------------------------------------------------------------------
	public void onTapped() {
		switch(boxData.mode) {
			case GuildList.TYPE_ACCEPT:
				onAcceptTapped();
				break;
			case GuildList.TYPE_APPLY:
				onJoinTapped();
				break;
			// View rows ignore taps.
			case GuildList.TYPE_VIEW:
				break;
		}
	}
	//------------------------------------------------------------------------------------
	public void onJoinTapped() {
		// The callback is registered before the popup opens, so confirming calls onConfirmJoin and
		// joins this guild.
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmJoin);
		Managers.ScreenMgr.ConfirmPopup.OpenPopup();
		Managers.ScreenMgr.ConfirmPopup.OpenPopup("Join", "Join " + boxData.name + "?");
	}
	//------------------------------------------------------------------------------------
	public void onAcceptTapped() {
		// Same pattern as onJoinTapped, with confirmation going to onConfirmAccept.
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onConfirmAccept);
		Managers.ScreenMgr.ConfirmPopup.OpenPopup();
		Managers.ScreenMgr.ConfirmPopup.OpenPopup("Accept Invite", "Join " + boxData.name + "?");
	}
	//------------------------------------------------------------------------------------
	public void onConfirmJoin() {
		Managers.Guild.joinGuild(guild_id);
	}
	//------------------------------------------------------------------------------------
	public void onConfirmAccept() {
		Managers.Guild.acceptGuildInvite(guild_id);
	}
}
