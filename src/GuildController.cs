/*
 * Drives the guild screen. It subscribes to guild manager broadcasts in Awake, removes them in
 * OnDestroy, and on each update redraws either the in-guild or the no-guild frame from
 * Managers.Guild data. Tab handlers select one TabButton by id and ask the guild manager to load
 * the matching list, whose later broadcast fills the list views. A member tap either invites a
 * recruit through the confirm popup or opens the member editor, depending on whether the recruits
 * tab was the last one opened.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Tyrant/Hunting/Hunting Controller")]
public class GuildController : MonoBehaviour 
{
	public GameObject inGuildFrame;
	public GameObject noGuildFrame;

	/// <summary>
	/// The mode is 0 at start, 1 once the in-guild view has been shown and 2 for the no-guild view;
	/// a change of mode switches to that side's default tab.
	/// </summary>
	int mode;
	public List<TabButton> tabs;

	public tk2dTextMesh guildNameLabel;
	public tk2dTextMesh rankLabel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh membersLabel;

	public GaugeBar onlineMembersBar;
	public GaugeBar activeMembersBar;
	public GaugeBar totalMembersBar;

	public tk2dTextMesh messageLabel;

	public MemberList memberList;
    public MemberList recruitsList;

	public GuildList topGuildsList;
	public GuildList recruitingGuildsList;
	public GuildList inviteGuildsList;

	public CreateGuildPopup createGuildPopup;
	public GuildPerksPopup perksPopup;
	[SerializeField] tk2dTextMesh perksLabel;

	/// <summary>
	/// Set only by onRecruitsTapped and cleared by every setTab, so member taps mean invites only
	/// while on the recruits tab.
	/// </summary>
	bool viewingRecruits = false;

	/// <summary>
	/// Remembers the last tapped member for the confirm callback onInviteUser.
	/// </summary>
	string user_id;



	public tk2dButton editSettingsButton;

	public EditSettingsPopup editSettingsPopup;
	public EditMemberPopup memberPopup;

	public AudioClip TabSound;
	public AudioClip ButtonTappedSound;
	public AudioClip fanfare;

	#region Unity Methods

	private void Awake()
	{
		Messenger.AddListener("MY_GUILD_UPDATED", onMyGuildUpdated);
		// Invite updates reuse the same handler, which also refreshes the invite list.
		Messenger.AddListener("GUILD_INVITES_UPDATED", onMyGuildUpdated);
		
		Messenger.AddListener("RECRUITS_UPDATED", onRecruitsUpdated);
		Messenger.AddListener("GUILD_LIST_UPDATED", onGuildListUpdated);
	}

	private void OnDestroy()
	{
		try
		{
			Messenger.RemoveListener("MY_GUILD_UPDATED", onMyGuildUpdated);
			Messenger.RemoveListener("GUILD_INVITES_UPDATED", onMyGuildUpdated);
			Messenger.RemoveListener("RECRUITS_UPDATED", onRecruitsUpdated);
			Messenger.RemoveListener("GUILD_LIST_UPDATED", onGuildListUpdated);
		}
		catch{}
	}

	private void Start()
	{
		Managers.Tutorial.SendEvent("nav", "guild");
		Managers.Tutorial.SendEvent("inCombat", "0");
		
		// The first call sees mode 0, so it also opens the default tab and its data load; the
		// setTab below then selects the same tab again.
		onMyGuildUpdated();
		if (Managers.Guild.IsInGuild)
		{
			setTab("myGuildInfo");
		}
		else
		{
			setTab("noGuildInfo");
		}
	}

	private void setTab(string buttonID)
	{
		viewingRecruits = false;
		foreach(TabButton button in tabs)
		{
			// Exactly one tab is selected when an id matches, and an unknown id deselects them
			// all.
			button.setSelected(button.buttonID == buttonID);
		}
	}

	public void onNoGuildInfoTapped()
	{
		setTab("noGuildInfo");
		Managers.Guild.loadRecruitingGuilds();
	}

    public void onNoGuildInvitesTapped()
    {
        setTab("noGuildInvites");
        inviteGuildsList.setData(Managers.Guild.guildInvites, GuildList.TYPE_ACCEPT);
    }

	public void onMyGuildInfoTapped()
	{
		Managers.Guild.updateGuild();
		setTab("myGuildInfo");
	}

	public void onTopGuildListTapped()
	{
		setTab("topGuildList");
		Managers.Guild.loadTopGuilds();
	}

	public void onChatTapped()
	{
        setTab("chat");
	}

	public void onRecruitsTapped()
	{
		setTab("recruitsPanel");
		Managers.Guild.loadRecruits();
		
		viewingRecruits = true;
	}

	public void openPerksPopup()
	{
        perksPopup.openPerksPopup();

	}

	public void leaveGuild()
	{
		Managers.Guild.leaveGuild();
	}

	public void onEditSettings()
	{
		editSettingsPopup.OpenPopup();
	}

	// This could be in the member list itself.
	public void onMemberTapped(string user_id, string name)
	{
		this.user_id = user_id;
        if (viewingRecruits)
        {
			// The callback reads user_id later, so the field is set before the popup opens.
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onInviteUser);
			Managers.ScreenMgr.ConfirmPopup.OpenPopup("Invite", "Invite " + name + " to your guild?");
        }
        else
        {
            memberPopup.Refresh(Managers.Guild.getGuildMember(user_id));
            memberPopup.OpenPopup();
        }
		Debug.Log("Tapped on user=" + user_id);
	}

	private void onInviteUser()
	{
		Managers.Guild.invitePlayer(this.user_id);
	}

	private void setMembers(List<ServiceGuildMemberData> members)
	{
		// Sorts by memberRank from high to low, then by online from high to low, then by name from
		// A to Z. For example, rank 1 comes before rank 0, and among equal ranks an online value
		// of 2 comes before 0.
		members.Sort(delegate(ServiceGuildMemberData a, ServiceGuildMemberData b) {
			// This is most important factor. Also it's different than most other sorts: greatest to least.
			// All the leaders come first.
			if(a.memberRank != b.memberRank)
			{
				return b.memberRank.CompareTo(a.memberRank);
			}
			
			if(a.online != b.online)
			{
				return b.online.CompareTo(a.online);
			}
			
			return a.name.CompareTo(b.name);
		});
		
		// The grid is fed from myGuildData.members rather than the parameter; onMyGuildUpdated
		// passes that same list, so the sort still applies.
		memberList.setData(Managers.Guild.myGuildData.members);
	}
	#endregion

	#region Managed Callbacks

	public void onMyGuildUpdated()
	{
		// First, toggle sides if necessary
		if(Managers.Guild.IsInGuild)
		{
			ServiceGuildData guildData = Managers.Guild.myGuildData;
		
			inGuildFrame.gameObject.SetActive(true);
			noGuildFrame.gameObject.SetActive(false);
			
			guildNameLabel.text 	= Managers.Guild.myGuildData.name;
			// The n0 format adds group separators and drops decimals, so 12345 shows as 12,345 in
			// an English culture.
			ratingLabel.text 		= Managers.Guild.myGuildData.totalRating.ToString("n0");
			rankLabel.text 			= "Rank " + Managers.Guild.myGuildData.rank;
			perksLabel.text 		= Managers.Guild.getActivePerksString();
			membersLabel.text 		= guildData.numMembers + " Members (" + guildData.numActiveMembers + " active)";

			// Concatenating with an empty string turns a null message into an empty label.
			messageLabel.text 		= "" + guildData.message;
			
			activeMembersBar.Capacity	= guildData.maxMembers;
			activeMembersBar.SetValue(guildData.numActiveMembers);

			onlineMembersBar.Capacity	= guildData.maxMembers;
			onlineMembersBar.SetValue(guildData.numOnlineMembers);

			totalMembersBar.Capacity	= guildData.maxMembers;
			totalMembersBar.SetValue(guildData.numMembers);

            setMembers(Managers.Guild.myGuildData.members);

			// Settings can be edited only when the signed-in user is the guild leader.
			editSettingsButton.gameObject.SetActive(Managers.Authentication.UserID == Managers.Guild.myGuildData.leader_id);

			// show my guild tab feature if moving from no guild mode to in guild mode
			if(mode != 1)	
			{
				onMyGuildInfoTapped();
			}

			mode = 1;
		}
		else
		{
			// When the mode changes, onNoGuildInfoTapped below selects this same tab again and
			// loads the recruiting guilds.
			setTab("noGuildInfo");
			inGuildFrame.gameObject.SetActive(false);
			noGuildFrame.gameObject.SetActive(true);
				
			inviteGuildsList.setData(Managers.Guild.guildInvites, GuildList.TYPE_ACCEPT);
			
			if(mode != 2)
				onNoGuildInfoTapped();
			
			mode = 2;
		}
	}

	public void onRecruitsUpdated()
	{
		if(Managers.Guild.recruitsList != null)
        {
            recruitsList.setData(Managers.Guild.recruitsList);
        }
	}

	public void onGuildListUpdated()
	{
		// Each list is refreshed only when its data has loaded, so one broadcast can fill either
		// list or both.
		if(Managers.Guild.topGuilds != null)
		{
			topGuildsList.setData(Managers.Guild.topGuilds, GuildList.TYPE_VIEW);
        }
		if (Managers.Guild.recruitingGuilds != null)
		{
			recruitingGuildsList.setData(Managers.Guild.recruitingGuilds, GuildList.TYPE_APPLY);
		}
	}
	#endregion

	#region TappedEvents

	public void onTapNewGuild()
	{
		createGuildPopup.OpenPopup();
	}

	public void onTapReturn()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base, false, "");
	}

	#endregion
}
