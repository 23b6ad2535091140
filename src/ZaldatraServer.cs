using System;
using System.Collections;
using System.Globalization;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Client of the game server: each call is an HTTP POST to url?message=apiName whose form holds
/// the credentials, the client version and every argument; the reply is one JSON object.
/// </summary>
public class ZaldatraServer
{
	// Read by reflection in DebugController: the last server built.
	private static ZaldatraServer instance;

	private string _url;
	private string _userID = string.Empty;
	private string _password = string.Empty;

	public ZaldatraServer(string url)
	{
		_url = url;
		instance = this;
	}

	public ZaldatraServer(string url, string userID, string password) : this(url)
	{
		SetCredentials(userID, password);
	}

	public void SetCredentials(string userID, string password)
	{
		_userID = userID;
		_password = password;
	}

	/// <summary>
	/// Starts the request; the caller yields the returned WWW. Without credentials only the version
	/// and the arguments are sent. args may be null.
	/// </summary>
	public WWW CallAPI(string apiName, Hashtable args, bool withCredentials)
	{
		WWWForm form = new WWWForm();
		if (withCredentials)
		{
			form.AddField("user_id", _userID ?? string.Empty);
			form.AddField("password", _password ?? string.Empty);
		}
		form.AddField("client_version", AppInfo.CLIENT_VERSION);
		if (args != null)
		{
			foreach (DictionaryEntry arg in args)
			{
				form.AddField(arg.Key.ToString(), Convert.ToString(arg.Value, CultureInfo.InvariantCulture) ?? string.Empty);
			}
		}
		return new WWW(_url + "?message=" + apiName, form);
	}

	/// <summary>
	/// Sends the call and hands a valid reply to every manager, then to the callback. A transport
	/// error or an empty body is broadcast as a lost connection, as TyrantMobileService does.
	/// </summary>
	public IEnumerator SendAPI(string apiName, Hashtable args, bool withCredentials, APICallback callback = null)
	{
		WWW www = CallAPI(apiName, args, withCredentials);
		yield return www;
		if (www.error != null)
		{
			Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
			yield break;
		}
		if (string.IsNullOrEmpty(www.text))
		{
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
			yield break;
		}
		JSONObject json = new JSONObject(www.text);
		if (!json)
		{
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
			yield break;
		}
		AbstractManagers.DispatchAPIResponse(json);
		if (callback != null)
		{
			callback(new APIResponse(json));
		}
	}
}
