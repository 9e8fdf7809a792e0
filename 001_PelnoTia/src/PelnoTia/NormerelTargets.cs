using UnityEngine;

using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>NormerelTargets</name>
/// <summary>
///  通信の際に指定する送信先
///    All 　　　　　 : 全てのプレイヤーにイベント通知
///    Others 　　　 : 自分以外のプレイヤーにイベント通知
///    Host 　　　　 : ホストとなっているプレイヤーのみにイベント通知
///    LimitedPlayer : サーバを介して、リミテッドプレイヤーにイベント通知
///    AllBuffered 　　　　　　: 全てのプレイヤーにイベント通知し、遅れて入ってきたプレイヤーにも通知する
///    OthersBuffered 　　　　
///    AllViaServer            : サーバを介して、全てのプレイヤーにイベント通知
///    AllBufferedViaServer    : サーバを介して、全てのプレイヤーにイベント通知し、遅れて入ってきたプレイヤーにも通知する
/// </summary>
public enum NormerelTargets
{ 
    /// <summary>
    /// Implicit values 0 to 7. All is 0 here, but ReceiverGroup.All is 1, so the two enums must not
    /// be cast into each other by number.
    /// </summary>
    All,
    Others,
    Host,
    LimitedPlayer,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer,
    /// <summary>
    /// The game's name for LimitedPlayer (a send to given players).
    /// </summary>
    Player = LimitedPlayer,
}

} // namespace PelnoTia
