using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notices: Send queues an in-game notice that the scene's AbstractNotificationPopup shows, one at
/// a time, once it is showable; Schedule sets a device notice for a later time.
/// </summary>
public static class GameNotifications
{
	private static Queue<GameNotification> _queue = new Queue<GameNotification>();
	private static Runner _runner;

	public static void Send(string title, string message, string iconName, string soundName, Action callback)
	{
		_queue.Enqueue(new GameNotification { Title = title, Message = message, IconName = iconName, SoundName = soundName, Callback = callback });
		if (_runner == null)
		{
			GameObject go = new GameObject("GameNotifications");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
	}

	/// <summary>
	/// triggerTime is in server seconds. Off the device there is no notification centre, so the
	/// notice is only logged.
	/// </summary>
	public static void Schedule(long triggerTime, string key, string title, string message, string iconName, string soundName, Action callback)
	{
		Debug.Log("notification " + key + " at " + triggerTime + ": " + title + " - " + message);
	}

	private class Runner : MonoBehaviour
	{
		private bool _showing;

		/// <summary>
		/// A notice waits while the popup can't show it; with no popup in the scene it is dropped.
		/// </summary>
		void Update()
		{
			if (_showing || _queue.Count == 0)
			{
				return;
			}
			AbstractNotificationPopup popup = FindObjectOfType(typeof(AbstractNotificationPopup)) as AbstractNotificationPopup;
			if (popup == null)
			{
				_queue.Dequeue();
			}
			else if (popup.IsShowable(_queue.Peek()))
			{
				StartCoroutine(show(popup, _queue.Dequeue()));
			}
		}

		private IEnumerator show(AbstractNotificationPopup popup, GameNotification notification)
		{
			_showing = true;
			yield return StartCoroutine(popup.Show(notification));
			_showing = false;
		}
	}
}
