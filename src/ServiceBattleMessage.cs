/*
 * Holds a message to show for a battle, its button label and a type code, all read from JSON after
 * the base mapping.
 */
using DorvaDex.Data;

    public class ServiceBattleMessage : ServiceData
    {
        public ServiceBattleMessage() { }

        public ServiceBattleMessage(JSONObject json)
        {
            Map(json);
        }
        public string message{ get; private set; }
        public string buttonLabel { get; private set; }
        public int type { get; private set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);

            message = JSONUtils.ToJSONString(json, "message");
            buttonLabel = JSONUtils.ToJSONString(json, "label");
            // The type code is stored as read; this class does not interpret it.
            type = JSONUtils.ToJSONInt(json, "type");
        }
    }
