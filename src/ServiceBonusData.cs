	/*
	 * Holds one bonus payout (money, tokens, a card ID and salvage points) and classifies it by
	 * the first positive amount.
	 */
	using DorvaDex.Data;
	
	public class ServiceBonusData : ServiceData
	{
		public ServiceBonusData() {
		}

		public ServiceBonusData(JSONObject json)
		{
			Map(json);
		}

		public int Money { get; set; }
		public int Tokens { get; set; }
		public int CardID { get; set; }
		public int SalvagePoints { get; set; }

		public override void Map(JSONObject json)
		{
			base.Map(json);
			
			Money = JSONUtils.ToJSONInt(json, "money");
			Tokens = JSONUtils.ToJSONInt(json, "tokens");
			CardID = JSONUtils.ToJSONInt(json, "card");
			SalvagePoints = JSONUtils.ToJSONInt(json, "salvage");
		}
		
		public enum TBonus
		{
			Money		,
			Tokens		,
			Card		,
			SalvagePoints 	,
			None		,
		}

		/// <summary>
		/// Checks run in a fixed order and the first positive field wins: Money 0, Tokens 5 and
		/// CardID 12 give Tokens; if all are 0 or below it is None.
		/// </summary>
		public TBonus BonusType {
			get{
				if ( Money > 0 ) return TBonus.Money;
				if ( Tokens > 0 ) return TBonus.Tokens;
				if ( CardID > 0 ) return TBonus.Card;
				if ( SalvagePoints > 0 ) return TBonus.SalvagePoints;
				return TBonus.None;
			}
		}
	}
