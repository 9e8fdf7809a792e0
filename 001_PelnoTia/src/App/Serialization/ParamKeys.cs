/*
 * Eleven parameter keys numbered 0 to 10 by position; inserting one renumbers every later key.
 */
namespace App.Serialization
{
	internal enum ParamKeys
	{
		RoomName,
		MaxPlayers,
		PlayerId,
		IsVisible,
		IsOpen,
		PlayerIds,
		PlayerParameters,
		RoomParameters,
		LobbyParameters,
		IsOnlines,
		RoomNames
	}
}
