/*
 * Serializable record that pairs a FogType with two counts, Num and AbsorbedNum, each read and
 * written through a plain property.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class FogCacheData
{
	#region variables
	[SerializeField]
	FogType type_;

	[SerializeField]
	int num_;

	[SerializeField]
	int absorbedNum_;
	#endregion	variables

	#region accessor
	public FogType Type { get { return type_; } set { type_ = value; } }

	public int Num { get { return num_; } set { num_ = value; } }

	public int AbsorbedNum { get { return absorbedNum_; } set { absorbedNum_ = value; } }
	#endregion	accessor
}
