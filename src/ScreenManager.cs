using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the screens (one scene per TScreen, named after it), keeps the popup stack and hosts the
/// popups every screen shares.
/// </summary>
public class ScreenManager : GameManager
{
	public TScreen CurrentScreen { get; private set; }
	public Dictionary<string, string> ScreenParams { get; private set; }

	public ConfirmPopup ConfirmPopup { get; private set; }
	public DialogPopup DialogPopup { get; private set; }
	public InfopediaPopup InfopediaPopup { get; private set; }
	public TooltipPopup Tooltip { get; private set; }
	public SpeedUpPopup SpeedUpPopup { get; private set; }
	public KeyboardManager keyboard { get; private set; }
	public tk2dCamera ActiveCamera { get; private set; }

	/// <summary>
	/// The z the tutorial prompts sit at, in front of every popup.
	/// </summary>
	public float TutorialLayer { get { return -900f; } }

	public bool IsPopupOpen
	{
		get
		{
			_popups.RemoveAll(p => p == null);
			return _popups.Count > 0;
		}
	}

	private List<Popup> _popups = new List<Popup>();
	private Popup _messagePopup;
	private bool _connectionLost;
	private List<tk2dButton> _lockedButtons = new List<tk2dButton>();

	private void Awake()
	{
		ScreenParams = new Dictionary<string, string>();
		ConfirmPopup = AddChild<ConfirmPopup>("ConfirmPopup");
		DialogPopup = AddChild<DialogPopup>("DialogPopup");
		InfopediaPopup = AddChild<InfopediaPopup>("InfopediaPopup");
		Tooltip = AddChild<TooltipPopup>("TooltipPopup");
		SpeedUpPopup = AddChild<SpeedUpPopup>("SpeedUpPopup");
		_messagePopup = AddChild<Popup>("MessagePopup");
		_messagePopup.HasCloseButton = true;
		keyboard = AddChild<KeyboardManager>("Keyboard");
		ActiveCamera = AddChild<tk2dCamera>("Camera");
		ActiveCamera.gameObject.AddComponent<Camera>();
	}

	public override void Startup()
	{
		_popups.Clear();
		_connectionLost = false;
		Messenger<string>.AddListener("CONNECTION_WWW_ERROR", OnConnectionLost);
		Messenger<string>.AddListener("CONNECTION_BAD_RESPONSE", OnConnectionLost);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger<string>.RemoveListener("CONNECTION_WWW_ERROR", OnConnectionLost);
		Messenger<string>.RemoveListener("CONNECTION_BAD_RESPONSE", OnConnectionLost);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The device's back key.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Messenger.Broadcast("BACK_BUTTON_PRESSED");
		}
	}

	private T AddChild<T>(string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.parent = transform;
		return child.AddComponent<T>();
	}

	#region Screens
	/// <summary>
	/// The flag and the variant ("regular"/"boss" for Combat) are kept as given; no screen reads them.
	/// </summary>
	public void NavigateTo(TScreen screen, bool flag = false, string param = "")
	{
		Messenger.Broadcast("SCREEN_NAVIGATING_AWAY");
		ClearPopupQueue();
		CurrentScreen = screen;
		// Battle is another name for Combat; the scene is named Combat.
		Application.LoadLevel(screen == TScreen.Combat ? "Combat" : screen.ToString());
		StartCoroutine(AnnounceScreen());
	}

	/// <summary>
	/// The scene is built at the end of this frame; its objects have started by the next one. The
	/// parameters the screen read are then cleared.
	/// </summary>
	private IEnumerator AnnounceScreen()
	{
		yield return null;
		Messenger.Broadcast("SCREEN_LOADED");
		ScreenParams.Clear();
	}

	public void startTransition()
	{
	}

	private void OnConnectionLost(string error)
	{
		if (_connectionLost)
		{
			return;
		}
		_connectionLost = true;
		ClearPopupQueue();
		Application.LoadLevel("LostConnection");
	}
	#endregion

	#region Popups
	/// <summary>
	/// Shows the popup on top of the stack; the one below is stacked. Popup.OpenPopup calls this,
	/// so it must not call OpenPopup itself.
	/// </summary>
	public void Open(Popup popup)
	{
		_popups.Remove(popup);
		_popups.RemoveAll(p => p == null);
		if (_popups.Count > 0)
		{
			_popups[_popups.Count - 1].stack();
		}
		popup.show();
		_popups.Add(popup);
	}

	public void Close(Popup popup)
	{
		popup.hide();
		_popups.Remove(popup);
		_popups.RemoveAll(p => p == null);
		if (_popups.Count > 0)
		{
			_popups[_popups.Count - 1].unstack();
		}
	}

	public void ClearPopupQueue()
	{
		foreach (Popup popup in _popups.ToArray())
		{
			if (popup != null)
			{
				popup.hide();
			}
		}
		_popups.Clear();
	}

	public void Say(string message)
	{
		Say(string.Empty, message, null);
	}

	public void Say(string title, string message)
	{
		Say(title, message, null);
	}

	public void Say(string title, string message, Action onClosed)
	{
		_messagePopup.OpenPopup(title, message, onClosed);
	}

	/// <summary>
	/// A short note that shows for two seconds, fades out and removes itself.
	/// </summary>
	public void Notify(string message)
	{
		NotificationDisplay display = AddChild<NotificationDisplay>("Notification");
		display.AutoSize = false;
		display.Notify(message, 2f, 1f);
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// Turns off every button that is not on one of the exceptions (the tutorial's message, prompts and
	/// the elements they point at), until UnlockUI; buttons already off stay as they were.
	/// </summary>
	public void LockUI(List<GameObject> exceptions)
	{
		foreach (tk2dButton button in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
		{
			if (button.enabled && !exceptions.Exists(e => e != null && button.transform.IsChildOf(e.transform)))
			{
				button.enabled = false;
				_lockedButtons.Add(button);
			}
		}
	}

	public void UnlockUI()
	{
		foreach (tk2dButton button in _lockedButtons)
		{
			if (button != null)
			{
				button.enabled = true;
			}
		}
		_lockedButtons.Clear();
	}
	#endregion
}
