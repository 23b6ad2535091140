    /*
     * Carries the common response header: timestamp, version, a result flag and a list of result
     * messages. Map reads these, treating a missing "result" as success, and ResultMessage joins
     * the messages into one string.
     */
    using System;
    using System.Collections.Generic;
    using DorvaDex.Data;

    public class ServiceBasicData : ServiceData
    {
        public ServiceBasicData()
        {
        }

        public ServiceBasicData(JSONObject json)
        {
            Map(json);
        }

        public string TimeStamp { get; set; }
        public string Version { get; set; }

        public bool Result { get; set; }
        public List<string> ResultMessages { get; set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);
            TimeStamp = JSONUtils.ToJSONString(json, "time");
            Version = JSONUtils.ToJSONString(json, "version");
            // A missing "result" counts as true, so only an explicit false marks failure.
            Result = JSONUtils.ToJSONBool(json, "result", true);
            ResultMessages = JSONUtils.ToJSONStringList(json, "result_message");

            // The mere presence of "invalid_credentials" overwrites Version with a marker string,
            // whatever its value.
            if (json.HasField("invalid_credentials"))
            {
                Version = "INVALID CREDENTIALS";
            }
        }

        /// <summary>
        /// Joins messages with no separator, so ["Bad ", "token"] gives "Bad token"; a null or
        /// empty list gives an empty string.
        /// </summary>
        public string ResultMessage
        {
            get
            {
                if (ResultMessages == null || ResultMessages.Count == 0)
                {
                    return string.Empty;
                }

                string result = string.Empty;

                foreach (string message in ResultMessages)
                {
                    result += message;
                }

                return result;
            }
        }
    }
