	/*
	 * Holds one owned unit card: its index, card and deck placement, level, equipment, power
	 * multipliers and upgrade economics. It can be built from a local Card and level, from JSON
	 * alone, or from an ID plus optional JSON, where the ID acts as the fallback. Map resets
	 * Quantity to 1 each time.
	 */
	using System.Globalization;
	using DorvaDex.Data;
	using Tyrant.Data;
	
	public class ServiceCardData : ServiceData
	{
		public ServiceCardData()
		{
		}

		/// <summary>
		/// Builds from a local card definition; only CardID and Level are set.
		/// </summary>
		public ServiceCardData(Card card, int level)
		{
			CardID = card.ID;
			Level = level;
		}

        public ServiceCardData(JSONObject json)
        {
            Map(json);
        }

        /// <summary>
        /// With no JSON, the card gets a starter state: index 0, level 1, multiplier 1.
        /// </summary>
        public ServiceCardData(int cardID, JSONObject json = null)
        {
            CardID = cardID;
            if (json == null)
            {
                UnitIndex = 0;
                Level = 1;
                PowerMultiplier = 1f;
            }
            else
            {
                Map(json);
                // Map sets CardID to -1 when "unit_id" is missing, so it is re-read here with the
                // passed ID as the fallback: cardID 7 with no "unit_id" ends as 7.
                CardID = JSONUtils.ToJSONInt(json, "unit_id", cardID);
            }
        }
		
		public int UnitIndex { get; set; }
		public int CardID { get; set; }
		public int DeckID { get; set; }
		public int SlotID { get; set; }
		public int Level { get; set; }
		public int EquipmentID { get; set; }
		public float PowerMultiplier { get; set; }
		public float NextPowerMultiplier { get; set; }
		
		public int SalvageValue { get; set; }
		public int UpgradeCost { get; set; }
		public int UpgradeTime { get; set; }
		public int CurrentSP { get; set; }
		
		public bool IsNew { get; set; }
		/// <summary>
		/// Commander IDs fall in the range 1000 to 1999: 1000 and 1999 are commanders, while 999
		/// and 2000 are not.
		/// </summary>
		public bool IsCommander { get { return ( CardID >= 1000 ) && ( CardID < 2000 ); } }
        public int Quantity { get; set; }
		
		public override void Map(JSONObject json)
		{
			base.Map(json);
			
			// Unit index, card ID and slot default to -1 when absent; level, upgrade cost, upgrade
			// time and salvage value default to 1.
			UnitIndex = JSONUtils.ToJSONInt(json, "unit_index", -1);
			CardID = JSONUtils.ToJSONInt(json, "unit_id", -1);
			SlotID = JSONUtils.ToJSONInt(json, "slot_id", -1);
			EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id");
			DeckID = JSONUtils.ToJSONInt(json, "deck_id");
			Level = JSONUtils.ToJSONInt(json, "level", 1);
			UpgradeCost = JSONUtils.ToJSONInt(json, "upgrade_cost", 1);
			UpgradeTime = JSONUtils.ToJSONInt(json, "upgrade_time", 1);
			SalvageValue = JSONUtils.ToJSONInt(json, "salvage_value", 1);
			CurrentSP = JSONUtils.ToJSONInt(json, "sp");
			float cardPow = 1f;
			// The multiplier arrives as text and is parsed with the invariant culture; on
			// unparsable text, TryParse writes 0, so the value becomes 0 instead of 1.
			float.TryParse(JSONUtils.ToJSONString(json, "power_multiplier", "1"), NumberStyles.Float, CultureInfo.InvariantCulture, out cardPow);
            PowerMultiplier = cardPow;
			// cardPow is reused here; TryParse overwrites it whether or not parsing succeeds.
			float.TryParse(JSONUtils.ToJSONString(json, "next_power_multiplier", "1"), NumberStyles.Float, CultureInfo.InvariantCulture, out cardPow);
            NextPowerMultiplier = cardPow;

            // Quantity is not read from JSON; every Map call sets it to 1.
            Quantity = 1;
		}

	}
