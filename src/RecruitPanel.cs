/*
 * Recruit search panel. While enabled, it refills its member list once on enable and again on each
 * MY_GUILD_UPDATED. Tapping the label clears it and opens the on-screen keyboard, whose callbacks
 * copy the typed text into the label. Searching sends that text to the guild manager.
 */
using UnityEngine;


public class RecruitPanel : MonoBehaviour 
{
	public tk2dTextMesh recruitSearchLabel;
	public MemberList recruitsList;

    #region CoreMethods

    public void OnEnable()
    {
        Messenger.AddListener("MY_GUILD_UPDATED", onUpdateList);

        // Filling the list at once covers any updates broadcast while the panel was disabled.
        onUpdateList();
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("MY_GUILD_UPDATED", onUpdateList);
    }

    public void onUpdateList()
    {
        // A null list leaves the grid unchanged.
        if (Managers.Guild.recruitsList != null)
        {
            recruitsList.setData(Managers.Guild.recruitsList);
        }
    }

	public void onSearchRecruits()
	{
		Managers.Guild.findRecruits(recruitSearchLabel.text);
	}

	public void onTapRecruitLabel()
	{
        recruitSearchLabel.text = "";

		Managers.ScreenMgr.keyboard.openKeyboard(recruitSearchLabel.text, 
		                                                    onUpdateRecruitSearch, 
		                                                    onCompleteRecruitSearch, 
		                                                    onKeyboardPositionUpdated,
		                                                    null, 24);
	}

	public void onUpdateRecruitSearch(string text, string cursor)
	{
		recruitSearchLabel.text = text;
	}
	
	public void onCompleteRecruitSearch(string text)
	{
		recruitSearchLabel.text = text;
	}

	public void onKeyboardPositionUpdated(Rect keyboardArea)
	{
	}
	#endregion
}
