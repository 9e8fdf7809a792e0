/*
 * Twenty-six message names numbered 0 to 25 by position, most of them sharing a name with an
 * IMunCallbacks method; inserting or reordering members changes the value of every later one.
 */
using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>NormerelNetworkingMessage</name>
/// <summary>
/// 通信メッセージ
/// </summary>
public enum NormerelNetworkingMessage
{
    OnConnectedToNormerel,
    OnLeftRoom,
    OnHostChanged,
    OnCreateRoomFailed,
    OnJoinRoomFailed,
    OnCreatedRoom,
    OnJoinedLobby,
    OnLeftLobby,
    OnDisconnectedFromServer,
    OnConnectionFail,
    OnCustomAuthenticationFailed,
    OnConnectToServerFailed,
    OnReceivedRoomListUpdate,
    OnJoinedRoom,
    OnOtherPlayerConnected,
    OnOtherPlayerDisconnected,
    OnNormerelRandomJoinFailed,
    OnConnectedToServer,
    /// <summary>
    /// OnNormerelSerializeView (18) and OnLobbyStatisticsUpdate (25) have no same-named method in
    /// IMunCallbacks.
    /// </summary>
    OnNormerelSerializeView,
    OnNormerelInstantiate,
    OnNormerelMaxConnectionReached,
    OnNormerelCustomRoomParametersChanged,
    OnNormerelPlayerParametersChanged,
    OnUpdatedSearchPlayers,
    OnOwnershipRequest,
    OnLobbyStatisticsUpdate
};

} // namespace PelnoTia
