/*
 * Serializable id/value pair for one map variable. Create turns each key/value from
 * VariableData.GetVariables into an entry, in the order enumerated, and returns them as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;

[Serializable]
public class MapVariableCacheData
{
	#region variables
	[SerializeField]
	string id_;

	[SerializeField]
	int value_;
	#endregion	variables

	#region menbers

	public string Id { get { return id_; } set { id_ = value; } }

	public int Value { get { return value_; } set { value_ = value; } }
	
	#endregion	menbers

	#region methods
	public static List<MapVariableCacheData> Create(VariableData v)
	{
		var	result	=
		v.GetVariables()
		.Select(
			x => new MapVariableCacheData{
					Id		= x.Key,
					Value	= x.Value,
				}
		)
		.ToList();

		return	result;
	}
	#endregion	methods
}
