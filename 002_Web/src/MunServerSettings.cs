using System;
using UnityEngine;
using PelnoTia;

/// <summary>
/// The room server settings the game connects with. The library's settings assets cannot be
/// loaded here, so they are set in code before each connect: a self server on this machine (the
/// library's defaults), on the port given by the setting GAME_ROOM_SERVER_PORT when there is one. An RPC may carry
/// 256 KB: the host's action point info (the map's candidate points) runs past the library's 64 KB default.
/// </summary>
public static class MunServerSettings
{
	public static void Apply()
	{
		ServerSettings settings = ScriptableObject.CreateInstance<ServerSettings>();
		settings.RpcSendLimitBytesPerFrame = 256 * 1024;
		string port = Environment.GetEnvironmentVariable("GAME_ROOM_SERVER_PORT");
		if (!string.IsNullOrEmpty(port))
		{
			settings.SelfServerPort = int.Parse(port);
		}
		NormerelNetworkSettings.NormerelServerSettings = settings;
	}
}
