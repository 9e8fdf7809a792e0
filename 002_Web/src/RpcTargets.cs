using UnityEngine;

/// <summary>
/// Player sends to one chosen player, unlike All and Others.
/// </summary>
public enum RpcTargets
{
	All,	// PhotonTargets.AllBufferd 自分含む全員.
	Others,	// PhotonTargets.OtherBufferd 自分以外.
	Player,	// PhotonPlayerで指定した特定プレイヤー向け.
}
