using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The client of the game's server: a reply read through TyrantMobileService into the response classes.</summary>
	public class ServiceTests
	{
		[Fact]
		public void InitReplyFillsUserCardsAndSquads()
		{
			World.Boot();
			lock (World.Server.State)
			{
				World.Server.State.Seed["init"]["hc_ph"] = "2.5";
			}
			InitResponse reply = null;
			// The server's numbers are read alike on a device that writes decimals with a comma.
			World.InCommaCulture(() =>
			{
				Managers.Player.StartCoroutine(GameManager.Service.InitGame(r => reply = r));
				World.RunUntil(() => reply != null);
			});
			Assert.Equal(2.5f, Managers.Store.HC_PER_HOUR);
			Assert.Equal("Player" + PlayerPrefs.GetString("user_id"), reply.userData.Name);
			Assert.Equal(1000, reply.userData.Money);
			Assert.Equal(new[] { 1, 2, 3, 4 }, reply.Cards.Select(c => c.CardID));
			ServiceDeckData squad = reply.Decks.Single();
			Assert.Equal("Squad 1", squad.Name);
			Assert.Equal(60, squad.RepairSpeed);
		}

		[Fact]
		public void RejectedCredentialsAreReplacedByANewAccount()
		{
			World.Boot("5000001", "wrong");
			string id = PlayerPrefs.GetString("user_id");
			Assert.NotEqual("5000001", id);
			Assert.Equal(id, Managers.Authentication.UserID);
			Assert.Equal("veteran", World.Server.State.Users[5000001].Password);
		}
	}
}
