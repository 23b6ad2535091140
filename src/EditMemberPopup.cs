/*
 * Popup for managing one guild member. Refresh stores the member, fills in name and rating, and
 * requests the member's deck. A loading label shows until onGetMemberDeck swaps in the unit grid
 * or an error message. Kick and promote each open the shared confirm popup; once confirmed, each
 * calls the guild manager with the stored member's user_id and closes.
 */
using UnityEngine;

public class EditMemberPopup : Popup 
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh ratingLabel;

	public UnitGrid deckGrid;
	public tk2dTextMesh deckLabel;

	private ServiceGuildMemberData member;
	//------------------------------------------------------------------------------------
    public void Refresh(ServiceGuildMemberData member) 
    {
    	this.member = member;

        nameLabel.text = "" + member.name;
		// The "n0" format adds group separators and no decimals, so 12345 shows as 12,345 in an
		// English culture.
		ratingLabel.text = member.rating.ToString("n0");
		
		// Request member's deck and show it onGetMemberDeck
		Managers.Guild.getGuildMemberDeck(member.user_id, onGetMemberDeck);
		
		deckGrid.gameObject.SetActive(false);
		deckLabel.text = "Loading Squad...";
		deckLabel.gameObject.SetActive(true);
	}
	//------------------------------------------------------------------------------------
	public void onKickTapped() {
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onKickConfirmed);
		// The title reuses the displayed name, so Refresh must have run first.
		Managers.ScreenMgr.ConfirmPopup.openConfirm("Kick " + nameLabel.text, "Remove this player from your guild?");
	}
	//------------------------------------------------------------------------------------
	public void onKickConfirmed() {
		Managers.Guild.kickMember(member.user_id);
		ClosePopup();
	}
	//------------------------------------------------------------------------------------
	public void onPromoteTapped() {
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onPromoteConfirmed);
		Managers.ScreenMgr.ConfirmPopup.openConfirm("Promote " + nameLabel.text, "Promote this player to new Guild Leader?");
	}
	//------------------------------------------------------------------------------------
	public void onPromoteConfirmed() {
		Managers.Guild.promoteMember(member.user_id);
		ClosePopup();
	}
	//------------------------------------------------------------------------------------
	public void onGetMemberDeck(APIResponse response) {
		// A response without a deck replaces the loading label with an error instead of showing an
		// empty grid.
		if(response.memberDeck != null) {
			deckGrid.LoadUnits(response.memberDeck.cards);
			deckGrid.gameObject.SetActive(true);
			deckLabel.gameObject.SetActive(false);
		}else {
			deckGrid.gameObject.SetActive(false);
			deckLabel.gameObject.SetActive(true);
			deckLabel.text = "There was a problem loading this squad.";
		}
	}
}
