/*
 * Shows the battle combo count, the bonus rate badge and a combo particle effect. Start watches
 * the combo number and the rate. A rise in combo restarts the text animation and sets particle
 * emission, and a rise in rate updates the badge. A change away from zero fires the "In" trigger.
 * ResetParticleAndText zeroes emission and starts CountDownText, and the next combo rise stops it
 * through the shared waitForResetText_ field.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;

public class BattleComboText : MonoBehaviour 
{
	//-----------------------------------------------------
	// static
	
	private static float MinComboCoef
	{
		get
		{
			return Battle.GetComboTable().GetComboRateOrDefault( 0 );
		}
	}

	private static float MaxComboCoef
	{
		get
		{
			return Battle.GetComboTable().GetMaxComboRateOrDefault();
		}
	}

	private static int ComboNumOrDefault()
	{
		// With no ruler the combo counts as 0.
		return Battle.GetRuler() != null ? Battle.GetRuler().Combo : 0;
	}

	//-----------------------------------------------------


	private const string TextPath = "ComboCount";
	private const string bonusPath_ = "ComboBonus/FlashAnim/";

	// テキストアニメーションのループを待ってテキストをリセットする
	private IEnumerator waitForResetText_ = null;


	public float ComboCoefOrDefault()
	{
		// 1 is the neutral rate, so with no ruler SetComboCoef hides the bonus badge.
		return Battle.GetRuler() != null ? Battle.GetRuler().GetComboCorrection() : 1;
	}

	//-----------------------------------------------------

	starling.CachedGameObject uiComboPrefab_ = new starling.CachedGameObject( "UiEffect/UiComboA", ResourceLoader.DataFolder.Effect );

	private Animator CachedAnim
	{
		get
		{
			return cachedAnim_.GetComponent( transform );
		}
	}

	private Animator CachedTextAnimator
	{
		get
		{
			return textAnimator_.GetComponentInChildren( transform );
		}
	}

	CachedComponentFinder<Animator> cachedAnim_ = new CachedComponentFinder<Animator>( string.Empty );
	CachedComponentFinder<Animator> textAnimator_ = new CachedComponentFinder<Animator>( TextPath );
	CachedComponentFinder<Text> cachedText_ = new CachedComponentFinder<Text>( TextPath );

	private int ComboNumByText
	{
		get
		{
			return int.Parse( cachedText_.GetComponent( transform ).text );
		}
		set
		{
			cachedText_.GetComponent( transform ).text = value.ToString();
		}
	}

	private Animator BonusAnim
	{
		get
		{
			return cachedBonusAnim_.GetComponent( transform );
		}
	}
	private TextMeshProUGUI BonusText
	{
		get
		{
			return cachedBonusText_.GetComponent( transform );
		}
	}

	private Transform BonusScale
	{
		get
		{
			return cachedBonusScale_.GetComponent( transform );
		}
	}

	public Vector2 ParticlePos
	{
		get
		{
			return cachedParticlePos_.I( transform ).position;
		}
	}

	CachedComponentFinder<Animator> cachedBonusAnim_ = new CachedComponentFinder<Animator>( bonusPath_ );
	CachedComponentFinder<TextMeshProUGUI> cachedBonusText_ = new CachedComponentFinder<TextMeshProUGUI>( bonusPath_ + "CountAnim/Horizontal/Number" );
	CachedComponentFinder<Transform> cachedBonusScale_ = new CachedComponentFinder<Transform>( bonusPath_ + "CountAnim/Horizontal" );
	CachedTransformFinder cachedParticlePos_ = new CachedTransformFinder( TextPath );

	private void Awake() 
	{
		// Instantiate appends "(Clone)" to the copy's name; restoring the prefab's name lets the
		// "UiComboA/..." path used by specialMana_ match it.
		var particle = Instantiate( uiComboPrefab_.I, transform, false );
		particle.transform.position = ParticlePos;
		particle.name = uiComboPrefab_.I.name;
	}

	const string ParticlePath = "UiComboA/AllScale/";

	ParticleSystem SpecialMana
	{
		get
		{
			return specialMana_.GetComponent( transform );
		}
	}

	CachedComponentFinder<ParticleSystem> specialMana_ = new CachedComponentFinder<ParticleSystem>( ParticlePath + "Special" );

	private void Start() 
	{
		var comboNumChange = this.UpdateDistinctUntilChanged( _ => ComboNumOrDefault() );
		// Buffer(2, 1) yields sliding pairs, and the filter keeps only rises: combo 3,4,0,1 gives
		// pairs (3,4),(4,0),(0,1) and emits 4 and 1, so a drop to 0 leaves the text for
		// CountDownText. StartWith reads the current combo when the subscription starts, so the
		// text shows it at once.
		comboNumChange
			.Buffer( 2, 1 )
			.Where( x => x.Count > 1 && x [1] > x [0] ) // インクリメント中はコンボ数を減らさない
			.Select( x => x [1] )
			.StartWith( ComboNumOrDefault )
			.Subscribe( combo => 
			{
				// A rising combo cancels any running countdown so the countdown cannot overwrite
				// the new number.
				if( waitForResetText_ != null )
				{
					StopCoroutine( waitForResetText_ );
					waitForResetText_ = null;
				}
				CachedTextAnimator.Play( "ComboText", 0, 0 );
				ComboNumByText = combo;

				SetParticleEmission( Battle.GetComboTable().GetComboManaOrDefault( combo ) );
			}
		);

		// Same rise-only filter for the rate; StartWith(1) makes the first call hide the badge.
		this.UpdateDistinctUntilChanged( _ => ComboCoefOrDefault() )
			.DistinctUntilChanged()
			.Buffer( 2, 1 )
			.Where( x => x.Count > 1 && x [1] > x [0] )
			.Select( x => x [1] )
			.StartWith( 1 )
			.Subscribe( SetComboCoef );

		// コンボ数が0へと戻ったら、コンボを中断されたものとしてコンボ数表示アニメーションの再生
		comboNumChange.Buffer( 2, 1 ).Where( x => x.Count > 1 && x [0] == 0 )
			.Subscribe( b => 
			{
				// Fires for each pair whose earlier value is 0, that is, whenever the combo moves
				// away from zero.
				CachedAnim.SetTrigger( "In" );
			}
		);
	}

	private void SetComboCoef( float coef )
	{
		if( coef > 1 )
		{
			this.BonusAnim.gameObject.SetActive( true );
			BonusAnim.SetTrigger( "In" );
			BonusText.text = coef.ToString();

			// Normalises coef between the rate for combo 0 and the maximum rate, giving a scale
			// from 0.5 to 1.0: with min 1, max 2 and coef 1.5, scoef is 0.5 and the scale 0.75.
			float scoef = ( coef - MinComboCoef ) / ( MaxComboCoef - MinComboCoef );
			BonusScale.SetLocalScale2D( Vector2.one * ( 0.5f * ( 1 + scoef ) ) );
		}
		else
		{
			this.BonusAnim.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 与えた時間が持続するようにTextを0へ戻すCoroutine
	/// </summary>
	private IEnumerator CountDownText( float time )
	{
		SetComboCoef( MinComboCoef );

		// Starts from the number currently on screen; int.Parse throws if the text is not an
		// integer.
		int combo = ComboNumByText;

		// Empty combos or times of 1 or less jump straight to 0 and skip the "Out" trigger.
		if( combo <= 0 || time <= 1 )
		{
			ComboNumByText = 0;
			yield break;
		}

		float interval = time / combo;

		// Counts down to 0 inclusive, combo+1 steps: combo 4 over time 2 gives interval 0.5 and
		// shows 4,3,2,1,0, about 2.5 s in total.
		for( int i = combo; i >= 0; i-- )
		{
			ComboNumByText = i;
			yield return new WaitForSeconds( interval );
		}

		CachedAnim.SetTrigger( "Out" );
	}

	private void SetParticleEmission( ComboMana mana )
	{
		ParticleSystemEx.SetConstantEmissionNum( SpecialMana, mana.specialMana_ );
	}

	public void ResetParticleAndText( float timeToTextZero )
	{
		SetParticleEmission( ComboMana.zero_ );
		// The enumerator is kept so Start's subscriber can stop it; the lambda passed with it
		// resets the field to null.
		waitForResetText_ = CountDownText( timeToTextZero );
		this.StartCoroutine( waitForResetText_, () => waitForResetText_ = null );
	}
}
