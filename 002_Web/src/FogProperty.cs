/*
 * Derives fog levels and categories from FogType values.
 */
using NorneRel;


/// 霧やオブジェクトのレベルから得られる情報をまとめたクラス.
public static class FogProperty
{
	/// Get - 最大霧レベル
	public static int MaxFogLv()
	{
		// Integer half of the FogType member count, e.g. 5 members gives 2.
		return EnumExtensions.Length<FogType>() / 2;
	}

	/// Check - 通常霧ならtrue.
	public static bool IsNormalFog( FogType type )
	{
		switch ( type )
		{
			// Only Level1 counts as normal fog. Every other type is treated as event fog.
			case FogType.Level1: return true;
			case FogType.Event1: return false;
		}

		return false;
	}

	/// Check - 通常霧以外 (Event,RoomNo等) ならtrue.
	public static bool IsEventFog( FogType type )
	{
		return !IsNormalFog( type );
	}

	/// Get - 実レベル (1〜)
	public static int GetFogLevel( FogType type )
	{
		switch ( type )
		{
			case FogType.Event1:
			case FogType.Level1: return 1;
		}

		// Every type, listed or not, yields level 1.
		return 1;
	}

	/// Get - オリジンレベル (0〜)
	public static int GetFogLevelZeroOrigin( FogType type )
	{
		return GetFogLevel( type ) - 1;
	}
}
