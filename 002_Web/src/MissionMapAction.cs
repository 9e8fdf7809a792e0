/// <summary>
/// Map action that plays a mission's clear Lua file and is identified by the mission id. Load
/// returns null for null master data, RestoreLoad also restores cached Lua state, and SaveCache
/// stores the playing state with the mission id in the map cache.
/// </summary>
public class MissionMapAction : MapAction {

	private MissionMasterData master_;
	private MissionMapAction( MissionMasterData data ) : base( data.ClearLuaFileName ) { master_ = data; }

	public int MissionId { get { return master_.Id; } }


	public override void SaveCache( ActionLuaCacheData lua ) {
		var action = new MissionMapActionCacheData( lua, MissionId );
		MapBody.GetCache().SetPlayingAction( action );
	}



	public static MissionMapAction Load( MissionMasterData data ) {
		return data != null ? new MissionMapAction( data ) : null;
	}

	public static MissionMapAction RestoreLoad( MissionMasterData data, ActionLuaCacheData cache ) {
		var load = Load( data );
		if( load == null ) { return null; }

		load.Restore( cache );
		return load;
	}

}
