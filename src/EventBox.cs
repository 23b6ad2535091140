/*
 * Fills one swipe-grid cell with an event's icon, name, countdown and progress. It draws the
 * selected frame when the event popup's selected event is this one, and tapping refreshes that
 * popup with this event.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class EventBox : SwipeElement 
{


	public tk2dSprite icon;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh timeLeftLabel;
	public NewEventPopup eventPopup;
	public ProgressBar progressBar;
	
	private ServiceEventData eventData;
	
	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		_index = index;
		eventData = data as ServiceEventData;
		
		Managers.Sprite.SwapSprite(icon, TSprite.UI,getIcon());
		
		// The back frame is optional; Build is called after the sprite swap so the sliced sprite
		// picks up the new frame.
		tk2dSlicedSprite backframe = GetComponent<tk2dSlicedSprite>();
		if ( backframe != null )
		{
			if (eventPopup.getSelectedEvent() == eventData.EventID )
			{
				Managers.Sprite.SwapSprite(backframe, TSprite.UI, "selected_Frame");
			}
			else
			{
				Managers.Sprite.SwapSprite(backframe, TSprite.UI, "reg_frame");
			}
			backframe.Build();
		}

		nameLabel.text = eventData.Name; 

		// Seconds left and total span; e.g. start 1000, end 4600, now 1600 gives 3000 left of 3600
		// and a bar at 600 of 3600. Past the end, timeLeft is negative.
		int timeLeft = (int)(eventData.EndTime - DorvaDex.AbstractManagers.GameTime.seconds);
		int totalTime = (int)(eventData.EndTime - eventData.StartTime);
		timeLeftLabel.text = FormatUtils.TimeDigital(timeLeft);
		
		// The bar gets elapsed time over total time, so it fills as the event nears its end.
		progressBar.SetValue(totalTime-timeLeft,totalTime);
	}
	
	private string getIcon()
	{
		return eventData.Icon;
	}
	
	public void OnTappedButton()
	{
		eventPopup.Refresh(eventData);
	}
}
