	/*
	 * Abstract base for battle descriptions. Map reads the fields all battles share: location,
	 * name, level, power ratings, end time and the prominent skill IDs. Subclasses call base.Map
	 * before reading their own fields and supply the combat type and the ID used to select the
	 * battle.
	 */
	using System.Collections.Generic;
	using System.Globalization;
	using DorvaDex.Data;
	
	public abstract class ServiceBattleData : ServiceData
	{
		public ServiceBattleData() {
		}

		/// <summary>
		/// Map is virtual, so this constructor runs the subclass override, which reads the fields
		/// on both levels.
		/// </summary>
		public ServiceBattleData(JSONObject json)
		{
			Map(json);
		}
		
		public string Name { get; private set; }
		/// <summary>
		/// Location has a protected setter so a subclass can replace a zero value after base.Map.
		/// </summary>
		public int Location { get; protected set; }
		public int Level { get; set; }
		public long EndTime { get; private set; }
		public float PowerLevel { get; private set; }
		public float PowerLevelRating { get; private set; }
		public List<string> Skills { get; private set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);

            Location = JSONUtils.ToJSONInt(json, "location");
            Name = JSONUtils.ToJSONString(json, "name", "???");
            Level = JSONUtils.ToJSONInt(json, "level");
            // float.Parse throws on text that is not a number; the default "1" applies only when
            // the field is missing. The server writes a decimal point whatever the device's culture.
            PowerLevel = float.Parse(JSONUtils.ToJSONString(json, "power_level", "1"), CultureInfo.InvariantCulture);
            PowerLevelRating = float.Parse(JSONUtils.ToJSONString(json, "difficulty_level", "0"), CultureInfo.InvariantCulture);
            EndTime = JSONUtils.ToJSONLong(json, "end_time");

            // Skills is rebuilt on every Map call; with no "prominent_skills" field it stays
            // empty, otherwise the IDs are added in order.
            Skills = new List<string>();

            JSONObject skillsJson = null;
            if (json.TryGetField("prominent_skills", out skillsJson))
            {
                foreach (string skillID in skillsJson)
                {
                    Skills.Add(skillID);
                }
            }

        }
		
		/// <summary>
		/// Subclasses report which combat type this is and the string ID that selects it.
		/// </summary>
		public abstract TCombatType BattleType { get; }
		public abstract string SelectionID { get; }
	}
