	/*
	 * Groups a main bonus with a list of reward bonuses from a bonus result payload.
	 */
	using System.Collections.Generic;
	using DorvaDex.Data;
	
	public class ServiceBonusResultData : ServiceData
	{
		/// <summary>
		/// Only this constructor pre-fills Bonus and Rewards; the JSON constructor relies on Map to
		/// set them.
		/// </summary>
		public ServiceBonusResultData() {
			Bonus = new ServiceBonusData();
			Rewards = new List<ServiceBonusData>();
		}

		public ServiceBonusResultData(JSONObject json)
		{
			Map(json);
		}

		public ServiceBonusData Bonus { get; set; }

		public List<ServiceBonusData> Rewards { get; set; }

		public override void Map(JSONObject json) {
			base.Map(json);
			
			// On a null object, Bonus and Rewards are left as they were, which is unset when built
			// through the JSON constructor.
			if ( json == null ) return;

			// Bonus is replaced only when "bonus" is present, while Rewards is always reassigned
			// from "rewards".
			if ( json.HasField("bonus") )
			{
				Bonus = new ServiceBonusData(json.GetField("bonus"));
			}
			Rewards = JSONObjectExtension_ServiceData.ToJSONList<ServiceBonusData>( json, "rewards" );
		}
		
	}
