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

	public virtual void Startup()
	{
	}

	public virtual void Shutdown()
	{
	}

	public virtual void OnAPIResponse(DorvaDex.Data.JSONObject response)
	{
	}
}
