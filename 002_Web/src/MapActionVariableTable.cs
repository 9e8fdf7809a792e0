/*
 * Keeps action variables by unique id in the base table, plus an index from action point master id
 * to the variable ids made for that master. Binding a point reuses its stored variable, shares an
 * existing variable of the same master when the master allows sharing, or creates one keyed by the
 * point's own unique id. Both structures can be written to a cache object and restored, either
 * wholesale or as a diff that reports added and removed ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MapActionVariableTable : MapUniqDataTable<MapActionVariable>
{
	public MapActionVariableTable()
	{
		MasterDataId2VariableTable = new Dictionary<int, HashSet<int>>();
	}
	/// <summary>
	/// Only an index; the variables themselves live in Table.
	/// </summary>
	Dictionary<int, HashSet<int>> MasterDataId2VariableTable { get; set; }

	public MapActionVariable GetOrNewVariable( int uniqId, int apMasterId )
	{
		var ret = GetDataOrDefault( uniqId );
		// An existing variable is returned as is, so apMasterId only matters when a new one is
		// made.
		if( ret == null ) ret = NewVariable( uniqId, apMasterId );
		return ret;
	}

	public MapActionVariable GetOrNewVariableWithBind( MapApData ap  )
	{
		// A negative VariableId means none is bound. A found variable gets the point's id added
		// once.
		if( ap.VariableId >= 0 )
		{
			var v = GetDataOrDefault( ap.VariableId );
			if( v != null )
			{
				if( !v.ActionPointUniqueIDs.Contains( ap.UniqId ) ) v.AddApUniqId( ap.UniqId );
				return v;
			}
		}
		
		var apToVariables = GetVariableTable( ap.master_.Id );
		MapActionVariable ret = null;
		// With sharing on, points of the master bind to one existing variable. HashSet has no
		// order, so which one comes first is not fixed when several exist.
		if( ap.master_.shareEnable_ && apToVariables.Any() )
		{
			ret = GetDataOrDefault( apToVariables.First() );
		}
		else
		{
			// The new variable takes the point's unique id as its own. It is linked to the master
			// here because no master id is passed to NewVariable.
			ret = NewVariable( ap.UniqId );
			apToVariables.Add( ret.UniqId );
		}
		ret.AddApUniqId( ap.UniqId );
		ap.SetVariable( ret.UniqId );
		return ret;
	}

	public MapActionVariable BindVariableFromHostPlayer( int variableUniqId, MapApData ap  )
	{
		var v = GetDataOrDefault( variableUniqId );
		if( v == null )
		{
			// An id unknown locally is created under the host's id and indexed under the point's
			// master.
			v = NewVariable( variableUniqId );
			GetVariableTable( ap.master_.Id ).Add( v.UniqId );
		}
		v.AddApUniqId( ap.UniqId );
		ap.SetVariable( v.UniqId );
		return v;
	}
	
	MapActionVariable NewVariable( int uniqId, int apMasterId = 0 )
	{
		var ret = MapActionVariable.CreateApLocalVariable( uniqId );
		Table.Add( ret.UniqId, ret );
		// Only valid master ids are indexed.
		if( UniqueMasterData.IsValidId( apMasterId ) ) GetVariableTable( apMasterId ).Add( uniqId );
		return ret;
	}

	HashSet<int> GetVariableTable( int apMasterId )
	{
		if( !MasterDataId2VariableTable.ContainsKey( apMasterId ) ) MasterDataId2VariableTable[apMasterId] = new HashSet<int>();
		return MasterDataId2VariableTable[apMasterId];
	}

	public override bool Remove( int uniqId )
	{
		// The id is dropped from the first master set containing it, then the base table removes
		// the variable.
		var h = MasterDataId2VariableTable.FirstValueOrDefault( x => x.Value.Contains( uniqId ) );
		if( h != null ) h.Remove( uniqId );
		return base.Remove( uniqId );
	}

	public MapActionVariableTableCacheData CreateCache()
	{
		var ret = new List<MapActionVariableTableCacheData.MasterData2UniqIdCache>();
		foreach( var ms2id in MasterDataId2VariableTable )
		{
			var l = new List<MapActionVariableCacheData>();
			foreach( var id in ms2id.Value )
			{
				var actionVariable = GetDataOrDefault( id );
				// Index ids whose variable is gone are left out of the cache.
				if( actionVariable != null ) l.Add( MapActionVariableCacheData.Create( actionVariable ) );
			}
			ret.Add( new MapActionVariableTableCacheData.MasterData2UniqIdCache( ms2id.Key, l ) );
		}
		
		return new MapActionVariableTableCacheData( ret );
	}

	public void Restore( MapActionVariableTableCacheData cache )
	{
		// Replaces both structures outright. A variable id listed under two masters makes
		// ToDictionary throw on the duplicate key.
		MasterDataId2VariableTable = cache.MasterId2UniqId.ToDictionary( x => x.MasterDataId, x => x.VariableList.Select( v => v.UniqId ).ToHashSet() );
		Table = cache.MasterId2UniqId
					 .SelectMany( x => x.VariableList )
					 .ToDictionary( i => i.UniqId, MapActionVariable.Restore );
	}

	public void Restore( MapActionVariableTableCacheData cache, out List<int> added, out List<int> removed )
	{
		// Computed before anything is added, so it lists only ids present before the call and
		// absent from the cache.
		removed = Keys.Where( x => !cache.ContainsVariable( x ) ).ToList();
		added = new List<int>();
		foreach( var ms2uniq in cache.MasterId2UniqId )
		{
			var masterId = ms2uniq.MasterDataId;
			foreach( var variableCache in ms2uniq.VariableList )
			{
				if( !Exist( variableCache.UniqId ) ) added.Add( variableCache.UniqId );
				var variable = GetOrNewVariable( variableCache.UniqId, masterId );
				// Existing variables are updated in place; new ones are first created under
				// masterId.
				MapActionVariable.Restore( variable, variableCache );
			}
		}
		// Goes through the Remove override, so the master index is cleaned as well.
		foreach( var rem in removed ) Remove( rem );
	}
}
