/*
 * Serializable copy of one MapActionVariable: its variables as id/value pairs, its clear flag, its
 * action point unique ids and its unique id. It can only be built through Create, which maps null
 * input to null, because the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;

[Serializable]
public class MapActionVariableCacheData
{
	MapActionVariableCacheData(MapActionVariable v)
	{
		Variables		= MapVariableCacheData.Create(v.Variables);
		IsClear			= v.IsClear;
		// ToList makes a separate list, detached from the source's ids.
		ApUniqueIds		= v.ActionPointUniqueIDs.ToList();
		UniqId			= v.UniqId;
	}

	#region variables
	[SerializeField]
	List<MapVariableCacheData> v_;

	[SerializeField]
	bool c_;

	[SerializeField]
	List<int> i_;

	[SerializeField]
	int d_;
	#endregion	variables

	#region accessor
	public List<MapVariableCacheData> Variables { get { return v_; } set { v_ = value; } }

	public bool IsClear { get { return c_; } set { c_ = value; } }

	public List<int> ApUniqueIds { get { return i_; } set { i_ = value; } }

	public int UniqId { get { return d_; } set { d_ = value; } }

	#endregion	accessor

	#region methods
	public static MapActionVariableCacheData Create(MapActionVariable v)
	{
		if(v == null)
		{
			return null;
		}
		return new MapActionVariableCacheData(v);
	}
	#endregion	methods
}
