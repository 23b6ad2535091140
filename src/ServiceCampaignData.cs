	/*
	 * Describes a campaign mission as a kind of battle. Map first runs the shared battle mapping,
	 * then fills in location, requirements, map art, progress and three speech lists. Its combat
	 * type is fixed to Mission and its selection ID is the campaign ID as text.
	 */
	using System;
	using System.Collections.Generic;
	using DorvaDex.Data;
	using Tyrant.Data;
	
	public class ServiceCampaignData : ServiceBattleData
	{
		public ServiceCampaignData() {
		}

		/// <summary>
		/// Calls the virtual Map directly, since the base JSON constructor is not chained.
		/// </summary>
		public ServiceCampaignData(JSONObject json)
		{
			Map (json);
		}

		public int CampaignID { get; set; }
		public int SensorLevelReq { get; set; }
		public int DominanceReq { get; set; }
		public string CampaignName { get; set; }
		public string Desc { get; set; }
		public string MapBG { get; set; }
        public int MapBundle { get; set; }
		public int MissionType { get; set; }
		public int Progress { get; set; }
		public int MaxProgress { get; set; }
        public List<MissionSpeechLine> Speech { get; set; }
        public List<MissionSpeechLine> SpeechMap { get; set; }
        public List<MissionSpeechLine> SpeechComplete { get; set; }

        public override TCombatType BattleType
		{
			get { return TCombatType.Mission; }
		}
		/// <summary>
		/// The selection ID is CampaignID as text, so 42 becomes "42".
		/// </summary>
		public override string SelectionID
        {
			get { return CampaignID.ToString (); }
		}
		
		public override void Map(JSONObject json)
		{
			base.Map (json);
            // When "location" gives 0, "region" is used instead, with 1 as the fallback: location
            // missing and region 3 gives 3; both missing gives 1.
            if ( Location == 0 ) {
                Location = JSONUtils.ToJSONInt ( json, "region", 1 );
            }

            CampaignID = JSONUtils.ToJSONInt(json, "id");
            MissionType = JSONUtils.ToJSONInt(json, "mission_type");
			SensorLevelReq = JSONUtils.ToJSONInt(json,"sensor_req");
            DominanceReq =   JSONUtils.ToJSONInt(json, "dominance_req");
            CampaignName = JSONUtils.ToJSONString(json, "campaign_name", "???");
            MapBG = JSONUtils.ToJSONString(json, "map");
            MapBundle = JSONUtils.ToJSONInt(json, "map_bundle");
            Desc = JSONUtils.ToJSONString(json, "desc", "???");
            Progress = JSONUtils.ToJSONInt(json, "progress");
            // MaxProgress defaults to 1, so a campaign with no progress data reads as 0 of 1.
            MaxProgress = JSONUtils.ToJSONInt(json, "max_progress", 1);

            Speech = getSpeechLines(json.GetField("speech"));
            SpeechMap = getSpeechLines(json.GetField("speech_map"));
            SpeechComplete = getSpeechLines(json.GetField("speech_complete"));
		}

        /// <summary>
        /// Returns an empty list unless the block exists and has a "line" field; the campaign, map
        /// and completion speeches each go through it.
        /// </summary>
        private List<MissionSpeechLine> getSpeechLines(JSONObject speechJson)
        {
            List<MissionSpeechLine> speeches = new List<MissionSpeechLine>();
            if (speechJson != null && speechJson.HasField("line"))
            {
                speeches = JSONObjectExtension_ServiceData.ToJSONList<MissionSpeechLine>(speechJson, "line");
            }
            return speeches;
        }
	}
