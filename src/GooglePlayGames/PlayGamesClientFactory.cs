/*
 * Picks the Play Games client for the running platform: a DummyClient inside the Unity editor, and
 * an AndroidClient in any other build.
 */
using UnityEngine;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static GooglePlayGames.BasicApi.IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor)
            {
                return new GooglePlayGames.BasicApi.DummyClient();
            }
            return new GooglePlayGames.Android.AndroidClient();
        }
    }
}
