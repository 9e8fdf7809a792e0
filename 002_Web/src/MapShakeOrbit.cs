/*
 * A ScriptableObject describing a shake; Calculate yields one x/y offset per frame while it is
 * enumerated. Each axis interpolates linearly toward plus or minus its shake size and flips sign
 * whenever an interpolation finishes. This runs for shakeSecond_ / ShakeSpeed unscaled seconds,
 * then both axes ease back to zero and a final zero offset is yielded.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapShakeOrbit : ScriptableObject
{
	// XとYの２軸のみ
	private const int AxisNum = 2;

	//--------
	// serialize
	//--------

	// 揺れる時間(秒)
	[SerializeField]
	private float shakeSecond_;

	// 揺れ幅
	[SerializeField]
	private Vector2 shakeSize_;

	// 揺れる時間(秒)
	[SerializeField]
	private Vector2 onceShakeSecond_;


	//--------
	// フィールド
	//--------
	// 揺れる速さ
	private float shakeSpeed_ = 1f;

	//--------
	// プロパティ
	//--------

	public float ShakeSpeed
	{
		get { return this.shakeSpeed_; }
		// Clamped to 0–10. A speed of 0 skips the shaking phase entirely.
		set { this.shakeSpeed_ = Mathf.Clamp(value, 0f, 10f); }
	}

	public IEnumerable<Vector2> Calculate()
	{
		var interp = new Interp[AxisNum];
		var shakeDir = new int[AxisNum];

		for (var loop = 0; loop < AxisNum; ++loop)
		{
			interp[loop] = new Interp(0f, Interp.Type.Linear);
			interp[loop].AnimationSec = (loop == 0 ? this.onceShakeSecond_.x : this.onceShakeSecond_.y);

			// 振動方向
			shakeDir[loop] = 1;
		}

		// 揺れる
		var time = 0f;
		// Higher speed shortens the shake. For shakeSecond_ 2 and speed 4, the loop runs 0.5
		// unscaled seconds.
		while (this.ShakeSpeed > 0f && time < this.shakeSecond_ / this.ShakeSpeed)
		{
			time += Time.unscaledDeltaTime;

			for (var loop = 0; loop < AxisNum; ++loop)
			{
				// When an axis's interpolation has finished, it gets a new target of the opposite
				// sign. The first target is the positive size.
				if (!interp[loop].IsUpdate)
				{
					var vec = loop == 0 ? this.shakeSize_.x : this.shakeSize_.y;
					interp[loop].SetAnimValue(vec * shakeDir[loop]);

					// 振動方向反転
					shakeDir[loop] *= -1;
				}
				interp[loop].Update();
			}
			var offset = new Vector2(interp[0].Value, interp[1].Value);
			yield return offset;
		}

		for (var loop = 0; loop < AxisNum; ++loop)
		{
			interp[loop].SetAnimValue(0f);
		}

		while (interp[0].IsUpdate || interp[1].IsUpdate)
		{
			for (var loop = 0; loop < AxisNum; ++loop)
			{
				interp[loop].Update();
			}

			var offset = new Vector2(interp[0].Value, interp[1].Value);
			yield return offset; 
		}

		// The trailing zero ensures the consumer's last applied offset is rest, even if the
		// ease-back loop never ran.
		yield return Vector2.zero;
	}
}
