/*
 * Extension methods on map action enums. They turn a treasure box type into an effect value and a
 * gathering type into its mission clear counter. They also provide multi-type and local-cache
 * checks for MapActionType.
 */
using System;


/// Class - Extension :: マップアクション :: 種別の拡張
public static class MapActionTypeEx
{
	/// Get - 判別可否 : テンプレート値
	public static int	GetKeyMatchEffectValue( this MapActionTreasureBoxType self )
	{
		// The value is shifted by one, e.g. an enum value of 0 gives 1.
		return (int)self + 1;
	}

	public static MissionClearType ToMissionClearType( this MapActionGatheringType self )
	{
		switch ( self )
		{
			case MapActionGatheringType.Fishing:	return MissionClearType.FishingCount;
			case MapActionGatheringType.HoleDig:	return MissionClearType.HoleDigCount;
			case MapActionGatheringType.InsectCatch:return MissionClearType.InsectCatchCount;
			case MapActionGatheringType.Mining:		return MissionClearType.MiningCount;
		}

		// Any gathering type without a case above throws, so each new gathering type needs a
		// mapping here.
		throw new ArgumentException( "Invalid MapActionGatheringType {0}. can not convert to MissionClearType".Formats( self ) );
	}

	/// Check - マルチタイプ判定
	public static bool IsMultiType( this MapActionType self )
	{
		switch ( self )
		{
			case MapActionType.MultiBattle: return true;
			case MapActionType.MultiNpc: return true;
			case MapActionType.MultiTreasureBox: return true;
		}

		return false;
	}

	/// Check - ローカルキャッシュ禁止判定
	public static bool IsProhibiddenToLocalCache( this MapActionType self )
	{
		// Local-cache prohibition follows IsMultiType exactly.
		return self.IsMultiType();
	}
}
