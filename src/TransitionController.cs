/*
 * Sets up an account-linking screen once in Start and does not refresh it afterwards. It shows the
 * player name. With linked credentials, step one turns green and the step two button is enabled;
 * without them, steps two and three are greyed and that button is disabled. Taps are forwarded to
 * the link button or open an app page in a web view.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour
{
	//	VARIABLES
	public KongButton kongButton;

	public tk2dTextMesh step1Text;
	public tk2dTextMesh step2Text;
	public tk2dButton step2Button;
	public tk2dTextMesh step3Text;
	public tk2dTextMesh playerName;

	//	General
	
	void Start()
	{
		playerName.text = Managers.Player.PlayerName;
		if (Managers.Player.hasKongCreds)
		{
			step1Text.color = Color.green;
			step1Text.text = "Sollenex account linked";
			step2Button.enabled = true;
		}
		else
		{
			step2Text.color = Color.grey;
			step3Text.color = Color.grey;
			step2Button.enabled = false;
		}
	}

	//	Button callbacks
	public void onKongTapped()
	{
		kongButton.OnKongButton();
	}

	public void onOpenTapped()
	{
		string appid = "com.sollenex.mobile.globalassault.google";
		EtceteraAndroid.showWebView("https://play.google.com/store/apps/details?id=" + appid);
	}
}
