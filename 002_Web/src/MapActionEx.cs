/// <summary>
/// Decides whether a map action needs an exclusive lock in multiplayer: true only when the action
/// and its master data exist, its type is not a multi type and its share flag is set.
/// </summary>
public static class MapActionEx {

	/// <summary> マルチでの排他ロック対象のアクション</summary>
	public static bool IsExclusiveAction( this MapAction self ) {
		if( self == null ) { return false; }
		if( self.MasterData == null ) { return false; }

		if( self.MasterData.Type.IsMultiType() ) { return false; }
		if( !self.MasterData.MultiShareFlag ) { return false; }

		return true;
	}
}
