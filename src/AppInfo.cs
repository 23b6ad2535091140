using System;

/// <summary>
/// Build settings. The game server's address comes from the GAME_SERVER_URL environment variable
/// unless it is set here at run time; a development build is one started with GAME_DEV_MODE=1.
/// </summary>
public static class AppInfo
{
	public const string CLIENT_VERSION = "1.0";

	public static bool DevMode
	{
		get { return Environment.GetEnvironmentVariable("GAME_DEV_MODE") == "1"; }
	}

	public static bool IsAmazonBuild = false;

	private static string _zaldatraServerUrl;

	public static string ZaldatraServerUrl
	{
		get { return _zaldatraServerUrl ?? Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/api"; }
		set { _zaldatraServerUrl = value; }
	}
}
