/*
 * Reads the updated user data from "user_data" after the base response has parsed the common
 * fields.
 */
using DorvaDex.Data;

    public class SetPlayerNameResponse : GameServiceResponse
	{
        public SetPlayerNameResponse()
		{
		}

		public SetPlayerNameResponse(JSONObject json) : base(json)
		{	
			UserData = new ServiceUserData(json.GetField("user_data"));
		}

        public ServiceUserData UserData { get; set; }
}
