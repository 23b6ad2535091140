    /*
     * Holds the result of levelling up a card: which unit, how many levels it gained, its new SP
     * and the next cost.
     */
    using DorvaDex.Data;

    public class ServiceCardLevelUpData : ServiceData
    {
        public ServiceCardLevelUpData()
        {
        }

        public ServiceCardLevelUpData(JSONObject json)
        {
            Map(json);
        }

        public int UnitIndex { get; set; }
        public int NumLevelUps { get; set; }
        public int NewSP { get; set; }
        public int NewCost { get; set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);

            // A missing "unit_index" gives -1, so 0 stays a valid index.
            UnitIndex = JSONUtils.ToJSONInt(json, "unit_index", -1);
            NumLevelUps = JSONUtils.ToJSONInt(json, "level_ups");
            NewSP = JSONUtils.ToJSONInt(json, "sp");
            NewCost = JSONUtils.ToJSONInt(json, "next_cost");
        }
    }
