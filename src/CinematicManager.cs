/*
 * Reports its status as Started or Shutdown when asked and keeps a cinematic flag that starts
 * false.
 */
using UnityEngine;

public class CinematicManager : GameManager
{
    protected bool inCinematic = false;
	
	public override void Startup()
	{
		this._status = TManagerStatus.Started;
	}

    public override void Shutdown()
    {
        this._status = TManagerStatus.Shutdown;
    }

    public void setCinematicMode(bool enabled)
    {
        if (inCinematic == enabled) return;
    }
}
