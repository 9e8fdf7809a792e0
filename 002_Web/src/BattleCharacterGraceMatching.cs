/*
 * Battle bonuses for one character, taken from the active grace matching entries that target it.
 * The constructor calls Calc, which zeroes every total and then adds each entry's value to one of
 * five counters picked by its effect kind. The percent counters are exposed as fractions. zero_ is
 * a shared instance whose bonuses are all zero.
 */
using System.Diagnostics;
using UnityEngine;

public class BattleCharacterGraceMatching
{
	public BattleCharacterGraceMatching( YaorozuData data )
	{
		Calc( data );
	}

	private BattleCharacterGraceMatching()
	{
	}

	/// <summary>
	/// 攻撃ダメージ%アップ
	/// </summary>
	public float DamageUpRate { get { return damageUpPercent_ * 0.01f; } }
	int damageUpPercent_;

	/// <summary>
	/// 受けるダメージ%ダウン
	/// </summary>
	public float DamageDownRate { get { return damageDownPercent_ * 0.01f; } }
	int damageDownPercent_;

	public float SpecialGaugeSpeedRate { get { return specialGaugeSpeedUpPercent_ * 0.01f; } }
	int specialGaugeSpeedUpPercent_;

	public float HpRegeneRate { get { return hpRegenePercent_ * 0.01f; } }
	int hpRegenePercent_;

	public int SpRegene { get { return spRegene_; } }
	int spRegene_;

	/// なにもなし
	public static BattleCharacterGraceMatching zero_ = new BattleCharacterGraceMatching();

	private void Clear()
	{
		// Resetting first means REBIND can rerun Calc without adding the values a second time.
		damageUpPercent_ = damageDownPercent_ = specialGaugeSpeedUpPercent_ = hpRegenePercent_ = spRegene_ = 0;
	}

	private void Calc( YaorozuData data )
	{
		Clear();
		var sq = GraceMatchingBundle.DataList
			.WhereOrEmpty( x => x.IsMatching && x.MasterData.IsTargetForGrace( data ) );

		foreach( var matching in sq )
		{
			// Effect kinds other than these five are ignored here.
			switch( matching.MasterData.effectiveEnum_ )
			{
				case GraceEffect.IncreaseDamage:
					damageUpPercent_ += matching.MasterData.effectiveValue_;
					break;
				case GraceEffect.DecreaseDamage:
					damageDownPercent_ += matching.MasterData.effectiveValue_;
					break;
				case GraceEffect.RiseSpecialGauge:
					specialGaugeSpeedUpPercent_ += matching.MasterData.effectiveValue_;
					break;
				case GraceEffect.RecoverHPAfterBattle:
					hpRegenePercent_ += matching.MasterData.effectiveValue_;
					break;
				case GraceEffect.RecoverSPAfterBattle:
					// Unlike the other four counters, SP regeneration is kept as a plain amount
					// and not as a percent.
					spRegene_ += matching.MasterData.effectiveValue_;
					break;
			}
		}
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to REBIND only have effect in builds that define
	/// TL_DEBUG.
	/// </summary>
	[Conditional( "TL_DEBUG" )]
	public void REBIND( YaorozuData data )
	{
		Calc( data );
	}
}
