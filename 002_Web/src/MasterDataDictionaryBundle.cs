/*
 * Adds a keyed lookup table over a bundle's rows. The table is built on the first use of Table and
 * then kept.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public abstract class MasterDataDictionaryBundle<Key, Value, MasterData>
	: MasterDataBundle<MasterData>
	where MasterData : new()
{
	private Dictionary<Key, Value> cacheTable_;

	protected abstract Dictionary<Key, Value> CreateTable();

	protected Dictionary<Key, Value> Table
	{
		get
		{
			// Once built, the table is never rebuilt, so rows added or cleared later do not show
			// up in lookups.
			if(cacheTable_ == null)
			{
				cacheTable_ = CreateTable();
			}

			return cacheTable_;
		}
	}
}


public abstract class MasterDataDictionaryBundle<Key, MasterData>
	: MasterDataDictionaryBundle<Key, MasterData, MasterData>
	where MasterData : new()
{
	protected abstract Key KeySelector(
		MasterData master);

	protected override Dictionary<Key, MasterData> CreateTable()
	{
		// Each row is keyed by KeySelector, and ToDictionary throws if two rows share a key.
		return values_.ToDictionary(KeySelector, x=>x);
	}

	public MasterData GetValueOrDefault(Key key)
	{
		var res = Table.GetValueOrDefault(key);
		return res;
	}


}
