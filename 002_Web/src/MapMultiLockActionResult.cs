using UnityEngine;

/// <summary>
/// Zero means the lock succeeded.
/// </summary>
public enum MapMultiLockActionResult
{
	Success			= 0,	// 成功.
	OtherPlayerOwned= 1,	// すでに他プレイヤーが所持している.
	Disconnect		= 2,	// 切断している.
}
