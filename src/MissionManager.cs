using System.Collections.Generic;

/// <summary>
/// Map locations, the campaigns on offer and how far the player got in each, from the init reply
/// and the replies after it.
/// </summary>
public class MissionManager : GameManager
{
	public List<Location> Locations { get; set; }
	public List<ServiceCampaignData> CurrentCampaigns { get; set; }
	public int CurrentLocationID { get; set; }

	private List<ServiceMissionCompletionData> _completions;
	private int _currentCampaign;

	public MissionManager()
	{
		Locations = new List<Location>();
		CurrentCampaigns = new List<ServiceCampaignData>();
		_completions = new List<ServiceMissionCompletionData>();
	}

	/// <summary>
	/// The highest campaign id the player has beaten.
	/// </summary>
	public int MaxCampaignCompleted
	{
		get
		{
			int max = 0;
			foreach (ServiceMissionCompletionData completion in _completions)
			{
				if (completion.IsCompleted && completion.MissionID > max)
				{
					max = completion.MissionID;
				}
			}
			foreach (ServiceCampaignData campaign in CurrentCampaigns)
			{
				if (campaign.Level > 0 && campaign.CampaignID > max)
				{
					max = campaign.CampaignID;
				}
			}
			return max;
		}
	}

	public override void Startup()
	{
		_currentCampaign = 0;
		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The init reply comes before the managers are ready, when APIResponse does not pass these on.
	/// </summary>
	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;
		if (response.Locations != null)
		{
			Locations = response.Locations;
		}
		if (response.CurrentCampaigns != null)
		{
			CurrentCampaigns = response.CurrentCampaigns;
		}
		_completions = response.MissionCompletions;
	}

	public List<Location> GetLocations()
	{
		return Locations;
	}

	public Location LocationByID(int locationID)
	{
		return Locations.Find(location => location.ID == locationID);
	}

	public int getRandomLocation()
	{
		return Locations.Count > 0 ? Locations[UnityEngine.Random.Range(0, Locations.Count)].ID : 1;
	}

	public ServiceCampaignData getCampaign(int campaignID)
	{
		return CurrentCampaigns.Find(campaign => campaign.CampaignID == campaignID);
	}

	/// <summary>
	/// The campaign chosen on the map, or else the first one not yet beaten.
	/// </summary>
	public int getCurrentCampaign()
	{
		if (_currentCampaign > 0)
		{
			return _currentCampaign;
		}
		ServiceCampaignData next = CurrentCampaigns.Find(campaign => campaign.Level <= 0);
		return next != null ? next.CampaignID : 0;
	}

	public void startCampaign(int campaignID)
	{
		_currentCampaign = campaignID;
	}

	/// <summary>
	/// The offered campaign's progress, or the completions of one no longer offered.
	/// </summary>
	public int getCampaignProgress(int campaignID)
	{
		ServiceCampaignData campaign = getCampaign(campaignID);
		if (campaign != null)
		{
			return campaign.Progress;
		}
		ServiceMissionCompletionData completion = _completions.Find(c => c.MissionID == campaignID);
		return completion != null ? completion.Completions : 0;
	}

	public int getCampaignLevel(int campaignID)
	{
		ServiceCampaignData campaign = getCampaign(campaignID);
		if (campaign != null)
		{
			return campaign.Level;
		}
		ServiceMissionCompletionData completion = _completions.Find(c => c.MissionID == campaignID);
		return completion != null ? completion.Level : 0;
	}
}
