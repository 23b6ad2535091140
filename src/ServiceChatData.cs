/*
 * Wraps one chat message, keeping its time fields, sender and text. The raw JSON is kept so
 * callers can read extra fields later. getMessage builds a display string from the sender name and
 * text, prefixed with inline color markers.
 */
using DorvaDex.Data;

    public class ServiceChatData : ServiceData
    {
        /// <summary>
        /// Inline color markers put before text segments; getMessage uses only the player-name and
        /// basic-message ones.
        /// </summary>
        const string COLOR_PLAYERNAME = "^C00d8ffFF";
        const string COLOR_PLAYERNAME_DIM = "^C009ab6FF";
        const string COLOR_CARDNAME = "^Cc3ffb7FF";
        const string COLOR_GUILDNAME = "^Cff7027FF";
        const string COLOR_ANNOUNCEMENT = "^C6767aaFF";
        const string COLOR_BASIC_MESSAGE = "^CffffffFF";
        const string COLOR_BASIC_TEXT = "^C707070FF";
        const string COLOR_BASIC_GUILD = "^Cffe5b2FF";
        const string COLOR_ALERT = "^Cfff568FF";
        
        public ServiceChatData() {
		}
		
		public ServiceChatData(JSONObject json)
		{
			Map(json);
		}

        /// <summary>
        /// The raw message object is saved by Map and read again by getMessageField.
        /// </summary>
        private JSONObject messageData;


        public long time { get; set; }
        public long gametime { get; set; }
        public string userID { get; set; }
        public string userName { get; set; }
        public string text { get; set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);
            messageData = json;
            time = JSONUtils.ToJSONLong(json, "time");
            gametime = JSONUtils.ToJSONLong(json, "gametime");
            userID = JSONUtils.ToJSONString(json, "user_id");
            userName = JSONUtils.ToJSONString(json, "name");
            text = JSONUtils.ToJSONString(json, "text");
        }

        /// <summary>
        /// Reads any field from the saved message, returning null instead of an empty string when
        /// it is missing.
        /// </summary>
        public string getMessageField(string field)
        {
            return JSONUtils.ToJSONString(messageData, field, null);
        }

        /// <summary>
        /// Puts the name marker, the name, the message marker and then ": text", so name "Pilot"
        /// and text "hi" follow the pattern marker Pilot marker: hi.
        /// </summary>
        public string getMessage()
        {
            string result = string.Empty;
            result = string.Format("{0}{1}{2}: {3}",
                                    COLOR_PLAYERNAME,
                                    userName,
                                    COLOR_BASIC_MESSAGE,
                                    text);

            return result;
        }
    }
