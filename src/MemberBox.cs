/*
 * One row of the member grid. It fills the name, rating and activity from a
 * ServiceGuildMemberData, and passes taps to the GuildController with that member's id and name.
 */
using UnityEngine;
using DorvaDex.Data;

public class MemberBox : SwipeElement 
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	public tk2dTextMesh lastActiveLabel;
	public tk2dSprite onlineSprite;
	public tk2dBaseSprite frame;

	ServiceGuildMemberData memberData;

	public GuildController guildController;

    public override void UpdateElement(int index, DataObject data)
    {
		_index = index;

        memberData = data as ServiceGuildMemberData;

		// Any rank above 0 is labelled Leader.
		if(memberData.memberRank > 0)
		{
			nameLabel.text = "Leader: " + memberData.name;
		}
		else
		{
			nameLabel.text = "" + memberData.name;
		}

        trophyLabel.text = memberData.rating.ToString("n0");
		
		// An online value of 2 or more shows green and the word Online. A value of 1 shows yellow,
		// and 0 or less shows red; both also show the time since the last activity.
		if (memberData.online >= 2)
		{
			Managers.Sprite.SwapSprite(onlineSprite, TSprite.UI, "green_circle");
			lastActiveLabel.text = "Online";
		}
		else 
		{
			if (memberData.online == 1)
			{
				Managers.Sprite.SwapSprite(onlineSprite, TSprite.UI, "yellow_circle");
			}
			else
			{
				Managers.Sprite.SwapSprite(onlineSprite, TSprite.UI, "red_circle");
			}
			lastActiveLabel.text = "" + FormatUtils.TimeConcise(DorvaDex.AbstractManagers.GameTime.seconds - memberData.lastActiveTime, 1) + " ago";
		}
    }

	public void onTapped()
	{
		guildController.onMemberTapped(memberData.user_id, memberData.name);
	}
}
