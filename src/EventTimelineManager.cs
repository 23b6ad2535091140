/*
 * Tracks the server's active events and remembers one that was not in the previous list, so it can
 * be shown as new until setViewedEvent clears it.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using UnityEngine;

public class EventTimelineManager : GameManager
{
    private List<ServiceEventData> activeEvents;
	private ServiceEventData newEvent;

	public override void Startup()
	{
		_status = TManagerStatus.Started;
		if (activeEvents == null) {
			activeEvents = new List<ServiceEventData>();
		}
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setViewedEvent() {
		newEvent = null;
	}

	public ServiceEventData getNewEvent() {
		return newEvent;
	}

	private bool hasEvent(int event_id) {
		if (activeEvents == null) {
			return false;
		}
		foreach (ServiceEventData e in activeEvents) {
			if (e.EventID == event_id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Records the first event whose ID was not active before, then replaces the list. If no event
	/// is new, the earlier unviewed event is kept.
	/// </summary>
	public void setActiveEvents(List<ServiceEventData> updatedEvents) {
		foreach (ServiceEventData e in updatedEvents) {
			if (!hasEvent(e.EventID)) {
				newEvent = e;
				break;
			}
		}
		activeEvents = updatedEvents;
	}

	/// <summary>
	/// Returns the events converted to the generic data object list.
	/// </summary>
	public List<DataObject> getActiveEvents() {
		return DataObject.convertDataList<ServiceEventData>(activeEvents);
	}
}
