/*
 * Moves a Unity Slider toward a target at a fixed rate per second instead of jumping.
 * DestinationValue sets the clamped target, Update steps base.value toward it each frame, and
 * assigning value moves both at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スライダー.
/// </summary>
public class GradualSlider : Slider
{
	/// <summary> 最終値. </summary>
	private float destinationValue_;
	/// <param name="value">値.</param>
	public float DestinationValue
	{
		get { return destinationValue_; }
		set
		{
			destinationValue_ = Mathf.Clamp(value, minValue, maxValue);
		}
	}
	/// <summary> 値. </summary>
	public override float value
	{
		get { return base.value; }
		set
		{
			destinationValue_ = value;
			base.value = value;
		}
	}

	/// <summary> 変更速度. </summary>
	public float speed_ = 1f;

	protected override void Start()
	{
		base.Start();
		destinationValue_ = value;
	}

	protected virtual void Update()
	{
		if (destinationValue_ == value)
		{
			return;
		}

		if (speed_ <= 0f)
		{
			base.value = destinationValue_;
		}
		else
		{
			if (destinationValue_ < value)
			{
				// Max and Min stop the step exactly at the target. For example, value 1, target
				// 0.5, speed 2 and deltaTime 0.5 give max(0.5, 0) = 0.5. A speed of zero or less
				// jumps straight to the target.
				base.value = Mathf.Max(destinationValue_, value - speed_ * Time.deltaTime);
			}
			else
			{
				base.value = Mathf.Min(destinationValue_, value + speed_ * Time.deltaTime);
			}
		}
	}
}
