/*
 * Hallucination state; Calc maps EffectValue to a clamped 0–1 multiplier.
 */
using UnityEngine;

public class AbnormalHallucination : AbnormalStateTurn<AbnormalHallucination>
{
	public AbnormalHallucination(AbnormalStateData data, int turn) : base(data, turn)
	{
	}

	public static float Calc(AbnormalHallucination state)
	{
		if (state == null)
		{
			return 1.0f;
		}
		// EffectValue 30 gives 0.7, and 150 clamps to 0.
		return Mathf.Clamp((100 - state.EffectValue) / 100.0f, 0.0f, 1.0f);
	}
}
