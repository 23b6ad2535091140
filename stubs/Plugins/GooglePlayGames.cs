// Stand-in for the Google Play Games plug-in: the platform classes the game names; no Play Games service is here, so nobody signs in.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate()
		{
			Debug.Log("PlayGamesPlatform: activated; no Play Games service here");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface IPlayGamesClient
	{
	}

	public class DummyClient : IPlayGamesClient
	{
	}
}

namespace GooglePlayGames.Android
{
	public class AndroidClient : GooglePlayGames.BasicApi.IPlayGamesClient
	{
	}
}
