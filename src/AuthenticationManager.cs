using UnityEngine;

/// <summary>
/// Signs the device in: the saved account, or a new one the server makes. When the server offers
/// another account, the player picks one in the UserProfilePopup.
/// </summary>
public class AuthenticationManager : GameManager
{
	public string UserID { get; set; }
	public string Password { get; set; }

	private UserProfilePopup _profilePopup;

	public override void Startup()
	{
		UserID = PlayerPrefs.GetString("user_id");
		Password = PlayerPrefs.GetString("password");
		Service.SetCredentials(UserID, Password);
		StartCoroutine(Service.GetUserAccount(OnUserAccount));
	}

	/// <summary>
	/// New credentials in the reply are taken at once when the device has no account (or the saved
	/// one was rejected) or when they are the saved account's own; another account is offered as a
	/// choice.
	/// </summary>
	private void OnUserAccount(GetUserAccountResponse response)
	{
		if (string.IsNullOrEmpty(response.NewUser) && string.IsNullOrEmpty(UserID))
		{
			// The saved account was rejected and dropped: sign in again for a new one.
			Startup();
		}
		else if (string.IsNullOrEmpty(response.NewUser))
		{
			FinishAuthentication();
		}
		else if (string.IsNullOrEmpty(UserID) || response.NewUser == UserID)
		{
			UserID = response.NewUser;
			Password = response.NewPassword;
			FinishAuthentication();
		}
		else
		{
			if (_profilePopup == null)
			{
				GameObject child = new GameObject("UserProfilePopup");
				child.transform.parent = transform;
				_profilePopup = child.AddComponent<UserProfilePopup>();
			}
			_profilePopup.open(response);
		}
	}

	/// <summary>
	/// Keeps the chosen account for the next start and signs every later call with it.
	/// </summary>
	public void FinishAuthentication()
	{
		if (_profilePopup != null && _profilePopup.gameObject.activeSelf)
		{
			_profilePopup.ClosePopup();
		}
		PlayerPrefs.SetString("user_id", UserID);
		PlayerPrefs.SetString("password", Password);
		Service.SetCredentials(UserID, Password);
		_status = TManagerStatus.Started;
	}
}
