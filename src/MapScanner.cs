/*
 * Drives the map's rival-scan button from player stamina: once a second it sets the fill bar,
 * shows or hides the scanner and swaps the button sprite. A tap either spends a scan or opens a
 * speed-up offer for the missing scans.
 */
using UnityEngine;
using System;

public class MapScanner : MonoBehaviour 
{
	public tk2dSprite scanSprite;
	public tk2dButton scanButton;
	public ParticleSystem scanRings;
	public Animation scanBar;

	private float updateTimer = 0;

	bool scanActive = true;

	void Start ()
	{	
		// Runs one refresh at once, since updateTimer starts at 0.
		Update ();
		scanActive = true;
		if (isScanAvailable () && 
			Managers.Player.Stamina >= 1)
				Managers.Tutorial.SendEvent("scansAvailable", 1.ToString ());
	}

	void Update ()
	{
		// The bar is played only to pose it at the fill fraction and stopped the next frame, so it
		// acts as a static gauge: stamina 2 of 5 poses it at 0.4.
		if (scanBar.isPlaying)
			scanBar.Stop ();

		updateTimer -= Time.deltaTime;

		if (updateTimer <= 0) 
		{
			setScanProgress (Managers.Player.Stamina, Managers.Player.MaxStamina);
			gameObject.SetActive (Managers.Player.MaxStamina > 0);
			updateScanButton ();
			updateTimer = 1;
		}
	}

	void setScanProgress (float stamina, float maxStamina)
	{
		scanBar.Play ();
		scanBar ["scan_fill"].normalizedTime = stamina / maxStamina;
	}

    bool isScanAvailable() {
        return Managers.Mission.getCampaignProgress(3) > 0;
    }

	void updateScanButton ()
	{
		float stamina = Managers.Player.Stamina;
        if (!isScanAvailable()) {
            gameObject.SetActive(false);
        } else if (scanActive && stamina < 1)
		{
			scanActive = false;
			Managers.Sprite.SwapSprite (scanSprite, TSprite.UI, "scan_button_deactivated");
		}
		else if (!scanActive && 
			stamina >= 1)
		{
			scanActive = true;
			Managers.Sprite.SwapSprite (scanSprite, TSprite.UI, "scan_button_active");
		}
	}

	public void onTapScan ()
	{
		if (Managers.Player.Stamina >= 1) 
		{
			scanRings.Play ();

			Managers.Player.ScanRivals ();

			Managers.Audio.PlaySound ("map_ping");
		} 
		else 
		{
			// Counts whole scans missing: max 5 and stamina 0.6 gives 5 - 0 = 5, and the offered
			// recharge ends that many recharge times after LastStaminaTime.
			int missingScans = (int)(Managers.Player.MaxStamina - Math.Floor(Managers.Player.Stamina));

			long timeDuration = missingScans * Managers.Player.StaminaRechargeTime;
		
			Managers.ScreenMgr.SpeedUpPopup.setInfo (SpeedUpPopup.SPEED_UP_SCANNER, "Recharge " + missingScans + " scans?", string.Empty, Managers.Player.LastStaminaTime, Managers.Player.LastStaminaTime + timeDuration);
		}
	}
}
