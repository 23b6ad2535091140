/*
 * One skill on a card level: a skill id, an integer X and a string S, filled either from XML by
 * CardMapper or from JSON through the second constructor.
 */
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class CardSkill : ServiceData
    {
        public CardSkill()
        {
        }

        public CardSkill(JSONObject json)
        {
            this.Map(json);
        }

        public string SkillID { get; set; }

        public int X { get; set; }

        public string S{ get; set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);
            // JSON mapping fills only id and x, falling back to an empty id and 0; S is left
            // unset.
            this.SkillID = JSONUtils.ToJSONString(json, "id", string.Empty);
            this.X = JSONUtils.ToJSONInt(json, "x", 0);
        }
    }
}
