/*
 * Orbit for a marker that leaves and returns to the same avatar. Each run picks a random direction
 * and length, and the tangent and normal terms trace a closed loop that is zero at the start and
 * at the end.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleAbnormalReplaceSelfOrbit : Orbit2D<Vector2>
{
	[SerializeField]
	private MinMaxRange range_;

	[SerializeField]
	private float majorAxisRate_ = 1f;

	[SerializeField]
	private float totalTime_ = 1f;

	public MinMaxRange Range
	{
		get
		{
			return range_;
		}
		set
		{
			range_ = value;
		}
	}

	public float MajorAxisRate
	{
		get
		{
			return majorAxisRate_;
		}
		set
		{
			majorAxisRate_ = value;
		}
	}

	public float TotalTime
	{
		get
		{
			return totalTime_;
		}
		set
		{
			totalTime_ = value;
		}
	}

	public BattleAbnormalReplaceSelfOrbit(float min = 0f, float max = 1f, float majorAxisRate = 1f, float totalTime = 1f)
	{
		Range = new MinMaxRange(min, max);
		MajorAxisRate = majorAxisRate;
		TotalTime = totalTime;
	}

	protected override Vector2 CreateOption(OrbitEdge edge, OrbitTimeFunc timeFunc, float time)
	{
		// A random angle in [0, 2π) turned into a direction vector and scaled by Range.Range().
		return VectorEx.Rad2Vector(RandomUtility.Range(0f, (float)Math.PI * 2f)) * Range.Range();
	}

	protected override Vector2 NormalFunc(OrbitEdge edge, Vector2 lastPos, float normalizedTime, Vector2 option)
	{
		// The option rotated a quarter turn clockwise and swung by sin(2πt): 0 at t=0, full at
		// t=0.25, reversed at t=0.75.
		Vector2 vector = new Vector2(option.y, 0f - option.x);
		return vector * Mathf.Sin((float)Math.PI * 2f * normalizedTime);
	}

	protected override Vector2 TangentFunc(OrbitEdge edge, Vector2 lastPos, float normalizedTime, Vector2 option)
	{
		// Grows from 0 to 2·option·MajorAxisRate at t=0.5 and back to 0 at t=1; e.g. length 0.4
		// and rate 1.5 peak at 1.2.
		return option * (1f - Mathf.Cos((float)Math.PI * 2f * normalizedTime)) * MajorAxisRate;
	}
}
