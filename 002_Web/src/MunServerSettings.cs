using System;
using UnityEngine;
using PelnoTia;

/// <summary>
/// The room server settings the game connects with. The library's settings assets cannot be
/// loaded here, so they are set in code before each connect: a self server on this machine (the
/// library's defaults), on the port given by the setting GAME_ROOM_SERVER_PORT when there is one.
/// </summary>
public static class MunServerSettings
{
	public static void Apply()
	{
		ServerSettings settings = ScriptableObject.CreateInstance<ServerSettings>();
		string port = Environment.GetEnvironmentVariable("GAME_ROOM_SERVER_PORT");
		if (!string.IsNullOrEmpty(port))
		{
			settings.SelfServerPort = int.Parse(port);
		}
		NormerelNetworkSettings.NormerelServerSettings = settings;
	}
}
