/*
 * Asset holding tuning for the replacement marker's flight. A looping orbit and fixed duration
 * apply when the marker returns to the same avatar; a parabola and a speed apply when it crosses
 * to another.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleAbnormalEffectParameter : ScriptableObject
{
	[SerializeField]
	private BattleAbnormalReplaceSelfOrbit replaceSelfOrbit_ = new BattleAbnormalReplaceSelfOrbit(0.3f, 0.5f, 1.5f);

	[SerializeField]
	private float replaceSelfTime_ = 1f;

	[SerializeField]
	private RandomParaboraOrbit replaceOtherOrbit_ = new RandomParaboraOrbit(0.3f, 0.5f);

	[SerializeField]
	private float replaceOtherSpeed_ = 0.5f;

	[SerializeField]
	private float screenEffectTime_;

	public BattleAbnormalReplaceSelfOrbit ReplaceSelfOrbit => replaceSelfOrbit_;

	public float ReplaceSelfTime => replaceSelfTime_;

	public RandomParaboraOrbit ReplaceOtherOrbit => replaceOtherOrbit_;

	public float ReplaceOtherSpeed => replaceOtherSpeed_;

	public float ScreenEffectTime => screenEffectTime_;
}
