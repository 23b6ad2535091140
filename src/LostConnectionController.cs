/*
 * Two LocalTimer components added in Awake drive the screen. One ticks every second to redraw the
 * countdown. The other fires after ReconnectWaitSeconds and runs a testConnection call with the
 * saved user_id and password. A reply with no error loads ResetScreen. An error restores the
 * original label, shows the reconnect button and restarts both timers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


/// <summary>
/// Lost-connection screen; counts down, then tests the server and either reloads or offers a manual
/// retry and counts down again.
/// </summary>
public class LostConnectionController : MonoBehaviour
{
    public tk2dTextMesh ReconnectCountDown;
    public AudioClip ButtonTappedSound;
    public tk2dButton ReconnectButton;

    protected LocalTimer _reconnectTimer;
    protected LocalTimer _displayTimer;
    protected float _seconds;
    protected string _origMessage;
						 
	// in seconds
	public float ReconnectWaitSeconds = 5;

    #region Core Methods

    private void Awake()
	{
        _reconnectTimer = gameObject.AddComponent<LocalTimer>();
		// The interval is read here, so changing ReconnectWaitSeconds after Awake does not change
		// the reconnect delay.
		_reconnectTimer.Interval = ReconnectWaitSeconds;
        _reconnectTimer.NotifyMethod = "OnReconnect";

        _displayTimer = gameObject.AddComponent<LocalTimer>();
        _displayTimer.Interval = 1;
        _displayTimer.NotifyMethod = "OnUpdateDisplay";

        if (ReconnectCountDown != null)
        {
            // The label's starting text is kept so it can be restored after a failed test.
            _origMessage = ReconnectCountDown.text;
        }
    }

	private void Start()
	{
		ResetTimers();
	}

    #region Timer methods

    private void ResetTimers()
    {
        _seconds = ReconnectWaitSeconds;
        // Drawing once right away shows the full count before the first tick.
        OnUpdateDisplay();

        _displayTimer.StartTimer();
        _reconnectTimer.StartTimer();
    }

    private void OnUpdateDisplay()
    {
        Debug.Log("seconds: " + _seconds);

        // Clamping keeps the shown number between 0 and ReconnectWaitSeconds; with 5, successive
        // calls show 5, 4, 3, 2, 1, 0, 0.
        _seconds = Mathf.Clamp(_seconds, 0, ReconnectWaitSeconds);

        ReconnectCountDown.text = "Reconnecting in " + _seconds.ToString() + " seconds...";

        _seconds--;
    }

    private void OnReconnect()
    {
        if (ReconnectCountDown != null)
        {
            ReconnectCountDown.text = "Connecting...";
        }

        StartCoroutine(TestConnection());
    }
    #endregion

    #region Connection Test methods

    private IEnumerator TestConnection()
    {
        ZaldatraServer server = new ZaldatraServer(AppInfo.ZaldatraServerUrl, PlayerPrefs.GetString("user_id"), PlayerPrefs.GetString("password"));

		// Empty request objects
		WWW www = server.CallAPI("testConnection", null, true);
		
        yield return www; //(..wait..) for it to finish

        Debug.Log(www.error);

        // A null WWW error counts as connected.
        OnConnectionResult(www.error == null);
    }

	private void OnConnectionResult(bool connected)
	{
        if (connected)
        {
            Application.LoadLevel("ResetScreen");
        }
        else
        {
            if (ReconnectCountDown)
            {
                ReconnectCountDown.text = _origMessage;
            }
            ReconnectButton.gameObject.SetActive(true);
            // The automatic countdown restarts as well, so either the button or the timer can
            // start the next test.
            ResetTimers();
        }
	}

    public void ReconnectTapped()
    {
        ReconnectButton.gameObject.SetActive(false);
        OnReconnect();
    }
    #endregion
    #endregion
}
