/*
 * Unpacks the server's start-up payload into typed lists and settings. The constructor passes the
 * JSON to the APIResponse base first, then reads the user, task, deck, item, mission, report,
 * upgrade and news sections one after another. Each list starts empty and is filled only when its
 * key is present, so a missing section gives an empty list. Scalar settings come last through
 * JSONUtils, with fallbacks for absent keys.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

	public class InitResponse : APIResponse
	{
		public InitResponse()
		{
		}

		public InitResponse(JSONObject json) : base(json)
		{
			// User data and tasks are read without a HasField check, so their wrappers get
			// whatever GetField returns for a missing key.
			UserData = new ServiceUserData(json.GetField("user_data"));

            userTaskData = new ServiceUserTaskData(json.GetField("user_tasks"));

            Decks = new List<ServiceDeckData>();
			// Decks is created before the check, so it is an empty list rather than null when
			// "user_decks" is absent.
			if (json.HasField("user_decks"))
			{
				foreach (JSONObject deck in json.GetField("user_decks").list)
				{
					// Entries whose JSONObject converts to false in a boolean test are skipped and
					// no deck is built for them.
					if(deck)
						Decks.Add(new ServiceDeckData(deck));
				}
			}
			
            // Any positive value counts as a battle to resume: 1 or 3 gives true, while 0 gives
            // false.
            battleToResume = JSONUtils.ToJSONInt(json, "battle_to_resume") > 0;

            Items = new List<ServiceItemData>();
            if (json.HasField("user_items"))
            {
                // "user_items" is a keyed object, so index walks keys in step with list to pair
                // each item with its key.
                int index = 0;
                JSONObject items = json.GetField("user_items");
                foreach (JSONObject item in items.list)
                {
                    // Entries with a null Key are skipped, but index still advances so later items
                    // stay paired with their own keys.
                    if (item.Key != null)
                    {
                        // The key text becomes the item ID, so keys "5" and "9" give items 5 and
                        // 9; Convert.ToInt32 throws FormatException on a key that is not a number.
                        int itemID = Convert.ToInt32(items.keys[index]);
                        Items.Add(new ServiceItemData(itemID, item));
                    }
                    index++;
                }
            }

            MissionCompletions = JSONObjectExtension_ServiceData.ToJSONList<ServiceMissionCompletionData>(json, "mission_completions");
			MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy");
            MaxStamina = JSONUtils.ToJSONInt(json, "max_stamina");
            // A missing "mission_file" falls back to "missions.xml".
            MissionFile = JSONUtils.ToJSONString(json, "mission_file", "missions.xml");
			
			// Reports
			reports = new List<DataObject>();
			if (json.HasField("latest_reports")) {
				// Only reports that carry a "data" field are kept; the others are dropped.
				foreach (JSONObject report in json.GetField("latest_reports").list) {
					if (report.HasField("data") )
						reports.Add( new ServiceReportData( report ) );
				}
			}
			
			// Upgrades
			Upgrades = new List<ServiceUpgradeData>();
			if (json.HasField("base_upgrades")) {
				// Unlike decks and news, every upgrade entry is wrapped, with no per-entry filter.
				foreach (JSONObject upgrade in json.GetField("base_upgrades").list) {
						Upgrades.Add( new ServiceUpgradeData( upgrade ) );
				}
			}

            // Upgrade Definitions
            UpgradeDefinitions = new List<ServiceUpgradeDefinition>();
            // The empty list stays when "upgrades_data" is absent; otherwise it is replaced by the
            // parsed list.
            if (json.HasField("upgrades_data"))
            {
                UpgradeDefinitions = JSONObjectExtension_ServiceData.ToJSONList<ServiceUpgradeDefinition>(json, "upgrades_data");
            }

			// News
            News = new List<ServiceNewsData>();
            if (json.HasField("news"))
            {
                JSONObject newsJson = json.GetField("news");
                foreach (JSONObject newsObj in newsJson.list)
                {
                    if (newsObj)
                        News.Add(new ServiceNewsData(newsObj));
                }
            }

			LatestClientVersion = JSONUtils.ToJSONInt(json, "client_version");
            // Both app IDs and the secret default to an empty string when their keys are missing.
            iTunesAppID = JSONUtils.ToJSONString(json, "iTunesAppId", string.Empty);

            uaAppID = JSONUtils.ToJSONString(json, "ua_app_key", string.Empty);
            uaAppSecret = JSONUtils.ToJSONString(json, "ua_app_secret", string.Empty);
		}

		public ServiceUserData UserData { get; set; }
		public List<ServiceItemData> Items { get; set; }
		public List<ServiceMissionCompletionData> MissionCompletions { get; set; }
        public List<ServiceNewsData> News { get; set; }
        public List<ServiceUpgradeDefinition> UpgradeDefinitions { get; set; }
		public int MaxEnergy { get; set; }
        public float SoftCurrencyBase { get; set; }
        public float SoftCurrencyExponent { get; set; }
        public float HardCurrencyFree { get; set; }
        public float HardCurrencyPerHour { get; set; }
        public int MaxStamina { get; set; }
        public string MissionFile { get; set; }
		public string iTunesAppID { get; set; }
		public int LatestClientVersion { get; set; }
		public List<DataObject> reports { get; set; }
        public string uaAppID { get; set; }
        public string uaAppSecret { get; set; }
        public bool battleToResume { get; set; }

		/// <summary>
		/// Builds a one-line debug summary with the user data text and the counts of three
		/// collections.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[InitResponse: UserData={0}, Cards={1}, Decks={2}, MissionCompletions={3}]",
								 UserData.ToString(),
								 Cards.Count,
								 Decks.Count,
								 MissionCompletions.Count);
		}
	}
