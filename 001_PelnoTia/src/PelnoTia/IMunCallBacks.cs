using System.Collections;

using UnityEngine;

namespace PelnoTia
{
/// <name>IMunCallbacks</name>
/// <summary>
/// 各コールバックメソッド
/// </summary>
interface IMunCallbacks
{
    /// <summary>
    /// サーバーへの接続が確立した直後に呼ばれるコールバック。
    /// </summary>
    void OnConnectedToNormerel();

    /// <summary>
    /// ルームから退室した時に呼ばれるコールバック。
    /// </summary>
    void OnLeftRoom();

    /// <summary>
    /// ホストが変更された時に呼ばれるコールバック。
    /// 新しくホストになったプレイヤーが引数で渡される。
    /// </summary>
    /// <param name="newHost">新たにホストとなったプレイヤー</param>
    void OnHostChanged(NormerelPlayer newHost);

    /// <summary>
    /// ルーム作成に失敗した場合に呼ばれるコールバック。
    /// </summary>
    /// <param name="codeAndMsg">エラーコード、リージョン情報、エラーメッセージ</param>
    void OnCreateRoomFailed(object[] codeAndMsg);

    /// <summary>
    /// ルーム参加に失敗した場合に呼ばれるコールバック。
    /// </summary>
    /// <param name="codeAndMsg">エラーコード、リージョン情報、エラーメッセージ</param>
    void OnJoinRoomFailed(object[] codeAndMsg);

    /// <summary>
    /// ルームの作成が成功した時に呼ばれるコールバック。
    /// </summary>
    void OnCreatedRoom();

    /// <summary>
    /// ロビーに入った時に呼ばれるコールバック。
    /// </summary>
    void OnJoinedLobby();

    /// <summary>
    /// ロビーから退室した時に呼ばれるコールバック。
    /// </summary>
    void OnLeftLobby();

    /// <summary>
    /// サーバーへの接続に失敗した時に呼ばれるコールバック。
    /// </summary>
    /// <param name="cause">失敗した理由</param>
    void OnConnectToServerFailed(DisconnectCause cause);

    /// <summary>
    /// サーバーとの接続が落ちた場合に呼ばれるコールバック。
    /// </summary>
    void OnDisconnectedFromServer();

    /// <summary>
    /// 接続が落ちた場合に呼ばれるコールバック。
    /// </summary>
    /// <param name="cause">接続が落ちた理由</param>
    void OnConnectionFail(DisconnectCause cause);

    /// <summary>
    /// 認証に失敗した場合に呼ばれるコールバック。
    /// </summary>
    /// <param name="rawData">認証準備時に設定した追加情報</param>
    void OnCustomAuthenticationFailed(string rawData);

    /// <summary>
    /// Instantiateが成功した場合に呼ばれるコールバック。
    /// </summary>
    /// <param name="info">ネットワーク情報を持つNormerelMessageInfoのインスタンス</param>
    void OnNormerelInstantiate(NormerelMessageInfo info);

    /// <summary>
    /// ルームリストの情報を受信した時に呼ばれるコールバック。
    /// </summary>
    void OnReceivedRoomListUpdate();

    /// <summary>
    /// ルームに入室した時に呼ばれるコールバック。
    /// </summary>
    void OnJoinedRoom();

    /// <summary>
    /// 他のプレイヤーが入室した時に呼ばれるコールバック。
    /// </summary>
    /// <param name="newPlayer">新たに入室したプレイヤー</param>
    void OnOtherPlayerConnected(NormerelPlayer newPlayer);

    /// <summary>
    /// 他のプレイヤーが退室した時に呼ばれるコールバック。
    /// </summary>
    /// <param name="otherPlayer">退室したプレイヤー</param>
    void OnOtherPlayerDisconnected(NormerelPlayer otherPlayer);

    /// <summary>
    /// ランダム参加に失敗した時に呼ばれるコールバック。
    /// </summary>
    /// <param name="codeAndMsg">エラーコードとその説明メッセージ</param>
    void OnNormerelRandomJoinFailed(object[] codeAndMsg);

    /// <summary>
    /// サーバーに接続された時に呼ばれるコールバック。
    /// </summary>
    void OnConnectedToServer();

    /// <summary>
    /// サーバー側の接続上限に達した時に呼ばれるコールバック。
    /// </summary>
    void OnNormerelMaxConnectionReached();

    /// <summary>
    /// ルームのカスタムパラメータが変更された時に変更されたパラメータを返すコールバック。
    /// </summary>
    /// <param name="parametersChanged">変更されたパラメータ</param>
    void OnNormerelCustomRoomParametersChanged(Hashtable parametersChanged);

    /// <summary>
    /// 他プレイヤーのパラメータが変更された時に変更したプレイヤーと変更したパラメータを返すコールバック。
    /// </summary>
    /// <param name="playerAndUpdatedParameters">更新されたプレイヤーと渡されたパラメータ</param>
    void OnNormerelPlayerParametersChanged(object[] playerAndUpdatedParameters);

    /// <summary>
    /// ルーム検索のプレイヤーを更新した時に呼ばれるコールバック。
    /// </summary>
    void OnUpdatedSearchPlayers();

    /// <summary>
    /// オーナー権の要求時に呼ばれるコールバック。
    /// </summary>
    /// <param name="viewAndPlayer">対象のビューとプレイヤー</param>
    void OnOwnershipRequest(object[] viewAndPlayer);
    
    /// <summary>
    /// ロビーで保持している各種統計情報が更新された際に呼ばれるコールバック。
    /// </summary>
    void OnLobbyDataUpdate();
    
}
} // namespace PelnoTia
