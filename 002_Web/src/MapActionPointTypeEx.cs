/// Class - Extension :: マップアクション :: ポイント種別の拡張
public static class MapActionPointTypeEx
{
	/// Check - 待機部屋が必要か.
	public static bool NeedStandbyRoom( this MapActionPointType self )
	{
		// Only MultiBattle and MultiNpc return true. MultiTreasureBox, though it is a multi type,
		// falls through to false.
		switch ( self )
		{
			case MapActionPointType.MultiBattle: return true;
			case MapActionPointType.MultiNpc: return true;
		}

		return false;
	}

	/// Check - マルチタイプ判定
	public static bool IsMultiType( this MapActionPointType self )
	{
		// Any type without a case here, including types added later, yields false.
		switch ( self )
		{
			case MapActionPointType.MultiBattle: return true;
			case MapActionPointType.MultiNpc: return true;
			case MapActionPointType.MultiTreasureBox: return true;
		}

		return false;
	}

	/// Check - ローカルキャッシュ禁止判定
	public static bool IsProhibiddenToLocalCache( this MapActionPointType self )
	{
		// Local caching is barred exactly for the multi types, so editing IsMultiType changes this
		// result too.
		return self.IsMultiType();
	}
}
