/*
 * Shows one account's name, level, credits and tokens, and keeps the user id and password it was
 * given. onTapProfile hands these credentials to the authentication manager and finishes
 * authentication with them, so tapping a panel picks that account.
 */
using UnityEngine;

public class UserProfilePanel : MonoBehaviour
{
	//	VARIABLES
	[SerializeField]
	private tk2dTextMesh nameLabel;
	[SerializeField]
	private tk2dTextMesh levelLabel;
	[SerializeField]
	private tk2dTextMesh creditsLabel;
	[SerializeField]
	private tk2dTextMesh vcLabel;

	private string user;
	private string password;

	//	GENERAL
	public void load(ServiceUserData data, string user, string password) 
	{
		nameLabel.text = data.Name;
		levelLabel.text = "Level " + data.Level;
		creditsLabel.text = "" + data.Money;
		vcLabel.text = "" + data.Tokens;
		this.user = user;
		this.password = password;
	}

	private void onTapProfile()
	{
		Managers.Authentication.UserID = user;
		Managers.Authentication.Password = password;
		Managers.Authentication.FinishAuthentication();
	}
}
