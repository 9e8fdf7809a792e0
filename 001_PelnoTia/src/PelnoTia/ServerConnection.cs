using UnityEngine;

using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>ServerConnection</name>
/// <summary>
///  サーバーへ何処に接続するかを設定する。
//     to   test  server : テスト用サーバーへ接続
//     self server       : 自前サーバーへ接続
/// </summary>
public enum ServerConnection
{
    /// <summary>
    /// TestServer is 0, so an unset field of this type selects the test server.
    /// </summary>
    TestServer,       //テストサーバ
    SelfServer,       //自前サーバ
    LobbyServer,
    MasterServer,
}

} // namespace PelnoTia
