/*
 * Offers a choice between two accounts. The old panel shows the signed-in account with the stored
 * credentials, and the new panel shows the account and credentials from the response. The popup
 * opens after both panels are filled.
 */
using UnityEngine;

public class UserProfilePopup : Popup
{
	//	VARIABLES
	[SerializeField]
	private UserProfilePanel oldProfile;
	[SerializeField]
	private UserProfilePanel newProfile;

	//	GENERAL
	public void open(GetUserAccountResponse response)
	{
		oldProfile.load(response.UserData,
		                Managers.Authentication.UserID,
		                Managers.Authentication.Password);
		newProfile.load(response.NewUserData,
		                response.NewUser,
		                response.NewPassword);
		OpenPopup();
	}
}
