using UnityEngine;

/// <summary>
/// Success is last, at 3, so a zero value means a GPS error rather than success.
/// </summary>
public enum MapLoadResult
{
	GpsError					= 0,	// GPSエラー.
	LoadMapError				= 1,	// マップ読込エラー.
	CreateActionPointError		= 2,	// アクションポイント生成エラー.
	Success						= 3,	// 成功.

}
