/*
 * Groups a bundle's rows into lists by KeySelector through Merge2Dictionary, cached like the
 * single-value table. Only subclasses can look up values.
 */
using System.Collections.Generic;


public abstract class MasterDataListDictionaryBundle<Key, MasterData>
	: MasterDataDictionaryBundle<Key, List<MasterData>, MasterData>
	where MasterData : new()
{
	protected abstract Key KeySelector(
		MasterData master);

	protected override Dictionary<Key, List<MasterData>> CreateTable()
	{
		return values_.Merge2Dictionary(KeySelector, x=>x);
	}

	protected List<MasterData> GetValueOrDefault(Key key)
	{
		return Table.GetValueOrDefault(key);
	}
}
