/*
 * Adds no fields of its own; all parsing is left to GameServiceResponse.
 */
using DorvaDex.Data;

    public class SetUserFlagResponse : GameServiceResponse
	{
        public SetUserFlagResponse()
		{
		}

		public SetUserFlagResponse(JSONObject json) : base(json) { }
}
