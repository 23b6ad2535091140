// Stand-in for the game's server: the debug screen's cheats, analytics events, the device token, the daily bonus and
// the other account a sign-in may be offered.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>
		/// Sets each currency named to the new total sent (the debug screen sends totals, not amounts to add).
		/// </summary>
		private void SetCurrency(JsonObject reply, User user, NameValueCollection args)
		{
			foreach (string currency in new[] { "tokens", "money", "salvage" })
			{
				if (args[currency] != null)
					user.Data[currency] = Int(args[currency]);
			}
			reply["user_data"] = user.Data.DeepClone();
		}

		/// <summary>
		/// Makes the daily bonus due again: the next init or update pays it.
		/// </summary>
		private void ResetDailyBonus(JsonObject reply, User user, NameValueCollection args)
		{
			user.DailyBonusTime = 0;
		}

		private void RecordEvent(JsonObject reply, User user, NameValueCollection args)
		{
			string entry = args["category"] + "/" + args["sub_category"] + "/" + args["item_id"];
			user.Events.Add(entry);
			Console.WriteLine("server stand-in: event of " + user.Id + ": " + entry);
		}

		private void SetDeviceToken(JsonObject reply, User user, NameValueCollection args)
		{
			user.DeviceToken = args["device_token"];
			Console.WriteLine("server stand-in: device token of " + user.Id + ": " + user.DeviceToken);
		}

		/// <summary>
		/// A session starts with init: the player has kept this account, so no other is offered any more, and the daily
		/// bonus is paid once a day has passed since the last one.
		/// </summary>
		private void StartSession(User user)
		{
			user.OfferedUserId = 0;
			if (State.Now - user.DailyBonusTime < 24 * 3600)
				return;
			user.DailyBonusTime = State.Now;
			foreach (KeyValuePair<string, JsonNode> pay in _state.Seed["daily_bonus"].AsObject())
				user.Data[pay.Key] = Int(user.Data[pay.Key]) + Int(pay.Value);
		}

		/// <summary>
		/// The other account this one is offered at sign-in, with its credentials and data, for the player to pick.
		/// </summary>
		private void OfferAccount(JsonObject reply, User user)
		{
			if (!_state.Users.TryGetValue(user.OfferedUserId, out User offered))
				return;
			reply["new_user"] = offered.Id.ToString();
			reply["new_password"] = offered.Password;
			reply["new_name"] = offered.Data["name"].DeepClone();
			reply["new_user_data"] = offered.Data.DeepClone();
		}
	}
}
