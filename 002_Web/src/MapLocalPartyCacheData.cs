/*
 * Keeps one MapLocalCharaCacheData per party member, matched by list index, so the party's state
 * can be saved and put back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Object = UnityEngine.Object;
using UnityEngine;
using System.Linq;
using NorneRel;

[Serializable]
public class MapLocalPartyCacheData
{
	#region variables
	[SerializeField]
	List<MapLocalCharaCacheData> party_ = new List<MapLocalCharaCacheData>();
	#endregion	variables

	#region accessor
	List<MapLocalCharaCacheData> Party { get { return party_; } set { party_ = value; } }
	#endregion	accessor

	#region methods
	public void UpdateCache(List<QuestCharacterData> partyList)
	{	
		// When the counts differ, the list is rebuilt with one fresh entry per member. For
		// example, a cache of 3 and a party of 4 gives 4 new entries, which the loop below then
		// fills.
		if(Party.CountOrDefault() != partyList.CountOrDefault())
		{
			Party = NorneRel.EnumerableEx.DeepRepeat(() => new MapLocalCharaCacheData(), partyList.CountOrDefault()).ToList();
		}
		
		for(var i = 0; i < Party.Count; ++i)
		{
			Party[i].UpdateCache(partyList[i]);
		}
	}

	public void RestoreFromCache(List<QuestCharacterData> partyList)
	{
		// A cache whose size differs from the party is not applied at all.
		if(partyList.CountOrDefault() != Party.CountOrDefault())
		{
			return;
		}

		for(var i = 0; i < Party.CountOrDefault(); ++i)
		{
			Party[i].RestoreFromCache(partyList[i]);
		}
	}

	/// <summary>
	/// Conditional attribute: calls to this method are removed unless TL_DEBUG is defined.
	/// </summary>
	[Conditional("TL_DEBUG")]
	public void CHANGE_DATA(Action<MapLocalCharaCacheData> action)
	{
		if(action == null)
		{
			return ;
		}

		foreach(var i in Party.SelfOrEmpty())
		{
			action(i);
		}
	}
	#endregion	methods
}
