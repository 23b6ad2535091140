    /*
     * Describes one combat action: the acting card, its skill, target IDs, a value, and nested
     * block and status entries. Map reads these, including the two nested lists. ToString joins
     * everything into one debug line through three private helpers that concatenate list entries.
     */
    using System.Collections.Generic;
    using DorvaDex.Data;

    public class ServiceCombatActionData : ServiceData
    {
        public ServiceCombatActionData()
        {
        }

        public ServiceCombatActionData(JSONObject json)
        {
            Map(json);
        }

        public int CardUID { get; set; }
        public string SkillID { get; set; }
        public List<int> Targets { get; set; }
        public int Value { get; set; }
        public List<ServiceCombatBlockData> Block { get; set; }
        public List<ServiceCombatStatusData> Status { get; set; }
        public bool Instant { get; set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);

            CardUID = JSONUtils.ToJSONInt(json, "card_uid");
            // A missing skill ID becomes the string "0", not null.
            SkillID = JSONUtils.ToJSONString(json, "skill_id", "0");
            Targets = JSONUtils.ToJSONIntList(json, "targets");
            Value = JSONUtils.ToJSONInt(json, "value");
            // Any positive "instant" value marks the action as instant, and 0 or a missing key
            // does not.
            Instant = JSONUtils.ToJSONInt(json, "instant") > 0;
            // Block and status entries are each mapped into their own data types through the same
            // list helper.
            Block = JSONObjectExtension_ServiceData.ToJSONList<ServiceCombatBlockData>(json, "block");
            Status = JSONObjectExtension_ServiceData.ToJSONList<ServiceCombatStatusData>(json, "status");
        }

        /// <summary>
        /// Concatenates each status entry's ToString with no separator.
        /// </summary>
        private string StatusText
        {
            get
            {
                string result = string.Empty;
                foreach (ServiceCombatStatusData data in Status)
                {
                    result += data.ToString();
                }
                return result;
            }
        }

        private string BlockText
        {
            get
            {
                string result = string.Empty;
                foreach (ServiceCombatBlockData data in Block)
                {
                    result += data.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Joins target IDs with no separator, so targets 3 and 12 print as "312".
        /// </summary>
        private string TargetText
        {
            get
            {
                string result = string.Empty;
                foreach (int id in Targets)
                {
                    result += id.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Builds the debug line with the three joined texts for targets, block and status.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "[ServiceCombatActionData: CardUID={0}, SkillID={1}, Targets={2}, Value={3}, Block={4}, Status={5}]",
                CardUID,
                SkillID,
                TargetText,
                Value,
                BlockText,
                StatusText);
        }
    }
