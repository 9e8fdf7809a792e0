/*
 * Runs the fever gauge from 0 to FeverGaugeMax and plays the fever animation while it is full.
 */
using UnityEngine;

using starling;
using System.Linq;
using UniRx;

public class BattleFever : MonoBehaviour
{
	CachedComponentFinder<GradualBar> cachedGauge_ = new CachedComponentFinder<GradualBar>( "Fever/FeverGauge" );

	private GradualBar CachedGauge
	{
		get
		{
			return cachedGauge_.GetComponent( transform );
		}
	}

	CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>( "Fever" );

	private Animator CachedAnimator
	{
		get
		{
			return cachedAnimator_.GetComponent( transform );
		}
	}

	void Start()
	{
		// The full/not-full flag is watched next; SkipWhile drops the initial false, so "Out" is
		// sent only after the gauge has been full once.
		CachedGauge.Initialize( 0, BattleParameter.Param.FeverGaugeMax, Interp.Type.EaseOut, false );

		// フィーバーゲージの値を監視し、ループに入ったらアニメーションをさせる
		CachedGauge.ObserveEveryValueChanged( x => x.Value == BattleParameter.Param.FeverGaugeMax )
			.SkipWhile( x => !x )
			.Subscribe( x => CachedAnimator.SetTrigger( x ? "In" : "Out" ) );
	}

}
