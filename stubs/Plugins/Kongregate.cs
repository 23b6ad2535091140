// Stand-in for the Kongregate SDK (mobile API, web check and the "Kongregate" object): the portal answers that the player is a guest.
using System;
using UnityEngine;

public class KongregateAPI
{
	private static readonly KongregateAPI _api = new KongregateAPI();

	public KongregateServicesStub Services { get; } = new KongregateServicesStub();
	public KongregateAnalyticsStub Analytics { get; } = new KongregateAnalyticsStub();

	public static KongregateAPI GetAPI()
	{
		return _api;
	}

	public bool IsReady()
	{
		return true;
	}
}

public class KongregateServicesStub
{
	public bool IsGuest()
	{
		return true;
	}
}

public class KongregateAnalyticsStub
{
	public object GetAutoPropertiesJSON()
	{
		return "{}";
	}
}

public class KongJSGameObject
{
	public static bool HasCheckedForKong { get; private set; }

	/// <summary>
	/// Answers at once that the portal is not there.
	/// </summary>
	public static void KongAvailableCheck(GameObject callbackObject, string callbackMethod)
	{
		callbackObject.SendMessage(callbackMethod, false);
	}

	public static void SetIsKongAvailable(object returnValue)
	{
		HasCheckedForKong = true;
	}
}

public class KongGameObject : MonoBehaviour
{
	private Action<bool> _callback;

	public bool IsEverLogged { get { return false; } }

	public bool IsGuest()
	{
		return true;
	}

	public void SetCallback(Action<bool> callback)
	{
		_callback = callback;
	}

	/// <summary>
	/// Stands for the sign-in panel: nobody signs in, so the callback hears that the player is still a guest.
	/// </summary>
	public void OnKongButton()
	{
		Debug.Log("Kongregate: sign-in panel asked for; the player stays a guest");
		if (_callback != null)
		{
			_callback(false);
		}
	}
}
