using UnityEngine;

/// <summary>
/// メニュー画像ロード方式種類.
/// </summary>
public enum MenuImageLoadType
{
	/// <summary>
	/// Sync is zero, so that is the default load method.
	/// </summary>
	Sync	= 0,
	Async
}
