/*
 * Debug screen actions: going to the reset screen with optional PlayerPrefs wipes, currency
 * top-ups, a daily bonus reset, hunting preset user IDs, and effect quality flags. Currency and
 * bonus requests go to the server instance read by reflection in Start. They run as coroutines
 * through DoAPI, which checks the response and then forces a data refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class DebugController : MonoBehaviour
{
    public AudioClip SuccessSound;
    public AudioClip FailSound;
    public tk2dTextMesh UserIDSlot;
    public tk2dTextMesh PasswordSlot;
    public tk2dTextMesh VersionSlot;

    /// <summary>
    /// Server instance used by DoAPI, set in Start from ZaldatraServer's private static field.
    /// </summary>
    private ZaldatraServer _server;
	
	void Start()
	{
        // Reads the private static "instance" field by reflection, so renaming that field in
        // ZaldatraServer leaves _server null here.
        FieldInfo field = typeof(ZaldatraServer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        _server = field.GetValue(null) as ZaldatraServer;
        UserIDSlot.text = Managers.Authentication.UserID;
        VersionSlot.text = Managers.Initialization.Version;
	}
	
    public void ForceReloadTapped()
    {
        // Only the stored last version is dropped, unlike ResetAccountTapped, which deletes every
        // PlayerPrefs key.
        PlayerPrefs.DeleteKey("lastversion");
        Managers.Audio.PlaySound(SuccessSound);

        Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
    }

    /// <summary>
    /// Clears all PlayerPrefs, then restarts through the reset screen like the other reset buttons.
    /// </summary>
    public void ResetAccountTapped()
    {
        PlayerPrefs.DeleteAll();
        Managers.Audio.PlaySound(SuccessSound);
        Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
    }
    
	public void RestartTapped()
	{
        Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
    }
	
	public void AddWarBondsTapped()
    {
        Hashtable args = new Hashtable();
        // The argument is the current amount plus 1000, so 250 war bonds sends 1250.
        args.Add("tokens", Managers.Player.WarBonds + 1000);
        StartCoroutine(DoAPI("setCurrency", args));
	}

    public void AddGoldTapped()
    {
        Hashtable args = new Hashtable();
        args.Add("money", Managers.Player.Gold + 1000);
        StartCoroutine(DoAPI("setCurrency", args));
	}
	
	public void onTapReturn()
	{
        Managers.ScreenMgr.NavigateTo(TScreen.Base);
	}

    public void AddSalvagePointsTapped()
    {
        Hashtable args = new Hashtable();
        args.Add("salvage", Managers.Player.SalvagePoints + 1000);
        StartCoroutine(DoAPI("setCurrency", args));
    }
    
    public void ResetDailyBonusTapped()
    {
        StartCoroutine(DoAPI("resetDailyBonus", null));
    }

    /// <summary>
    /// A failed or empty response is reported by IsResponseValid and plays the fail sound; only a
    /// good one plays the success sound and refreshes.
    /// </summary>
    private IEnumerator DoAPI(string message, Hashtable args)
    {   
        WWW www = _server.CallAPI(message, args, true);
        yield return www;
        if (!IsResponseValid(www))
        {
            Managers.Audio.PlaySound(FailSound);
            yield break;
        }

        Managers.Audio.PlaySound(SuccessSound);
        Managers.Initialization.ForceRefresh();
    }

    /// <summary>
    /// Returns false and broadcasts CONNECTION_WWW_ERROR when the request failed, or
    /// CONNECTION_BAD_RESPONSE when the body is empty. The error check comes first, so a failed
    /// request is never reported as a bad response.
    /// </summary>
    private bool IsResponseValid(WWW www)
    {
        if (www.error != null)
        {
            Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
            return false;
        }
        if (string.IsNullOrEmpty(www.text))
        {
            Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts hunting the given user ID. The three onTapFight handlers pass fixed IDs.
    /// </summary>
    private void fight(string user_id)
    {
        Managers.Combat.StartHunting(user_id);
    }

    public void onTapFight1()
    {
        fight("5013093");
    }
    
    public void onTapFight2()
    {
        fight("5013571");
    }
    
    public void onTapFight3()
    {
        fight("5013631");
    }

    public void onTapClouds1()
    {
        Managers.Effects.setQualityFlag("clouds", 1);
    }
    
    public void onTapClouds2()
    {
        Managers.Effects.setQualityFlag("clouds", 2);
    }
    
    public void onTapHeli1()
    {
        Managers.Effects.setQualityFlag("heli", 1);
    }

    /// <summary>
    /// Sets both quality flags back to 0, undoing the clouds and heli buttons.
    /// </summary>
    public void onTapResetQuality()
    {
        Managers.Effects.setQualityFlag("clouds", 0);
        Managers.Effects.setQualityFlag("heli", 0);
    }

    
}
