/*
 * Debug page with one toggle per GraceMatchingBundle entry, each starting from its IsMatching
 * state. Every change records the entry's id and new state in a dictionary and saves it locally
 * through SaveLoadUtility.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DebugGraceMatch : DebugPage 
{
	private DebugGracheMatchCache cache_;
    [Serializable]
    private class DebugGracheMatchCache : SerializableCollections.SerializableDictionary<int, bool>
    {
        public DebugGracheMatchCache()
        {
        }
    }
	
	public DebugGraceMatch()
	{}
    
    public override string Name
    {
        get
        {
            return "ご利益";
        }
    }
    
	/// <summary>
	/// Creates an empty cache only when none exists; nothing is read from storage here.
	/// </summary>
	private void LoadCache()
	{
        if(cache_ == null)
		{
			cache_ = new DebugGracheMatchCache();
		}
	}

	void Awake()
	{
		LoadCache();
		var table = DebugScrollView.Create(transform);
		foreach (var x in GraceMatchingBundle.DataList)
		{
			var _x = x;
			table.ADD_TOGGLE(x.MasterData.name_, e => SetEnable(_x, e), null, x.IsMatching);
		}
	}

	private void SetEnable(GraceMatchingData data, bool enable)
	{
		cache_[data.MasterData.id_] = enable;
		SaveLoadUtility.SaveByLocal(cache_);
	}
}
