/*
 * Keeps one HP bar per enemy under this RectTransform, reusing bars between setups and re-syncing
 * each bar's damage gauge whenever the battle phase changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class BattleEnemyStatusHud : MonoBehaviour
{
	CachedComponentFinder<RectTransform> cachedRectTransform_ = new CachedComponentFinder<RectTransform>( string.Empty );

	private RectTransform CachedRect
	{
		get
		{
			return cachedRectTransform_.GetComponent( transform );
		}
	}


	starling.CachedGameObject hpPrefab_ = new starling.CachedGameObject( "UI/Battle/CharaParts/EnemyHpBar" );
	
	List<BattleHudAvatarStatus> statusList_ = new List<BattleHudAvatarStatus>();

	private void Awake()
	{
		// Polls the ruler every frame, skips frames with none, and reacts only when the phase
		// differs from the last one by the given comparer.
		this.UpdateAsObservable()
			.Select( _ => Battle.GetRuler() )
			.Where( ruler => ruler != null )
			.Select( ruler => ruler.CurrentPhase )
			.DistinctUntilChanged( NorneRel.EnumIntEqualityComparer<BattleInfo.BattlePhaseEqalityComparer, BattleInfo.Phase>.default_ )
			.Subscribe( _ => 
			{
				foreach( var status in statusList_ )
				{
					status.SyncDamageGauge();
				}
			}
		);
	}

	public void SetupEnemyHud( List<BattleAvatar<BattleAvatarModel>> enemyAvatars )
	{
		SetupCharacterHud( enemyAvatars );
	}

	private void SetupCharacterHud( List<BattleAvatar<BattleAvatarModel>> avatars )
	{
		if( !Battle.Available )
		{
			return;
		}

		// キャラクター数に足りない分をつくる
		RectTransform rect = CachedRect;

		// The list only grows: with 5 bars and 3 enemies nothing is created, and bars 3 and 4 are
		// hidden below.
		for( int i = statusList_.Count; i < avatars.Count; ++i )
		{
			var obj = Instantiate( hpPrefab_.I, rect, false );
			var status = obj.AddComponent<BattleHudAvatarStatus>();
			statusList_.Add( status );
		}

		// 初期化
		foreach( var s in Enumerable.Range( 0, statusList_.Count ).Select( i => new { i, child = statusList_[ i ] } ) )
		{
			if( s.i < avatars.Count )
			{
				s.child.gameObject.SetActive( true );
				s.child.Initialize( avatars[ s.i ], rect, SingletonBehaviour<Battle>.Instance.FieldCamera, SingletonBehaviour<Battle>.Instance.MenuCamera );
			}
			else
			{
				s.child.gameObject.SetActive( false );
			}
		}
	}

	public void Destroy()
	{
		// MonoBehaviourを持っているのでDestroyだけしたい
		foreach( var child in statusList_ )
		{
			// Resolves to Object.Destroy; destroying the GameObject removes its
			// BattleHudAvatarStatus too, and clearing the list makes the next setup build new
			// bars.
			Destroy( child.gameObject );
		}

		statusList_.Clear();
	}
}
