using UnityEngine;

public enum TManagerStatus
{
	Shutdown,
	Starting,
	Started
}

/// <summary>
/// Base of every manager component: started and shut down by Managers, and handed every dispatched
/// server reply.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static IGameService Service;

	protected TManagerStatus _status;

	public TManagerStatus Status
	{
		get { return _status; }
	}

	/// <summary>
	/// A manager with nothing to load is started at once.
	/// </summary>
	public virtual void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public virtual void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public virtual void OnAPIResponse(DorvaDex.Data.JSONObject response)
	{
	}
}
