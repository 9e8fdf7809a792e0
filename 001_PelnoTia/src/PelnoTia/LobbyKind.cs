using System;

using UnityEngine;

using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>LobbyKindEnum</name>
/// <summary>
///
/// JoinLobbyで扱うロビーのタイプ
///
/// Default 全てのルームを検索対象とするロビー
///
/// Query マッチングパラメータの指定した条件に合致するルームを検索するロビー
///
/// Random マッチングパラメータから完全にランダムなルームを検索するロビー
///
/// </summary>
public enum LobbyKind :byte
{
    /// <summary>
    /// 全てのルームが検索対象のロビー
    /// </summary>
    Default = 0,    

    /// <summary>
    /// Query（シリアル検索）マッチング用のロビー
    /// </summary>
    Query   = 2,    

    /// <summary>
    /// ランダムマッチング用のロビー
    /// </summary>
    Random  = 3,    

    /// <summary>
    /// The game's names for Default and Query.
    /// </summary>
    NORMAL = Default,
    SQLLobby = Query,
};

} // namespace PelnoTia
