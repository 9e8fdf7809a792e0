/*
 * Phase-start data pairing the phase with the ally character data. The private constructor makes
 * Create the only way to build one. The fields are readonly, but the list they point to can still
 * be changed.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class BattleOnStartPhaseData
{
	public readonly BattleInfo.Phase phase_;
	public readonly List<BattleCharacterData> allies_;

	private BattleOnStartPhaseData( BattleInfo.Phase phase, List<BattleCharacterData> allies )
	{
		phase_ = phase;
		allies_ = allies;
	}

	public static BattleOnStartPhaseData Create( BattleInfo.Phase phase, List<BattleCharacterData> allies )
	{
		return new BattleOnStartPhaseData( phase, allies );
	}
}
