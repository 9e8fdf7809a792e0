/*
 * Lets callers look up a row through a bundle reference that may be null and get the default value
 * instead.
 */
using UnityEngine;


public static class MasterDataDictionaryBundleEx
{
	public static TMasterData GetValueOrDefaultWithNullCheck<TKey, TMasterData>(
		this MasterDataDictionaryBundle<TKey, TMasterData> self,
		TKey key)
		where TMasterData : new()
	{
		if(self == null)
		{
			return default(TMasterData);
		}

		return self.GetValueOrDefault(key);
	}
}
