// Stand-in for Prime31 EtceteraAndroid (local notifications, web view): each call is recorded in Calls and logged.
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroid
{
	public static readonly List<string> Calls = new List<string>();
	private static int _lastId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon, string largeIcon, int requestCode)
	{
		Record("scheduleNotification " + secondsFromNow + " " + title);
		return ++_lastId;
	}

	public static void cancelNotification(int notificationId)
	{
		Record("cancelNotification " + notificationId);
	}

	public static void showWebView(string url)
	{
		Record("showWebView " + url);
	}

	private static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("EtceteraAndroid." + call);
	}
}
