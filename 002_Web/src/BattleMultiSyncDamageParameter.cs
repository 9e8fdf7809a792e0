using UnityEngine;

public class BattleMultiSyncDamageParameter : UnityEngine.ScriptableObject
{
	/// <summary> ヒットエフェクトのプレハブ </summary>
	[SerializeField]
	private GameObject hitEffectPrefab_;
	
	/// <summary> ヒットエフェクトの発生数 </summary>
	[SerializeField]
	private int hitEffectNumPerEnemy_;
	
	/// <summary> ヒットエフェクトの大きさの倍率[%] </summary>
	[SerializeField]
	private int hitEffectScale_;
	
	/// <summary> ヒットエフェクトが散る幅(対象の大きさに対する割合[%]) </summary>
	[SerializeField]
	private int hitEffectPositionSizeRate_;
	
	/// <summary> ヒットエフェクトの発生感覚【描画クライアントのみ】 </summary>
	[SerializeField]
	private float hitEffectInterval_;

	/// <summary> 被ダメージ処理のエフェクト発生回数[n/発生数] </summary>
	[SerializeField]
	private int damageExecuteTiming_;

	/// <summary> 追撃コマンドの連続待機時間[s] 非キャラ待機時のみ、 被ダメ処理終了から待機 </summary>
	[SerializeField]
	private float chaseCommandInterval_;

	/// <summary> 複数動作する時のインターバル[s] 非キャラ待機時のみ、被ダメ処理開始から待機 </summary>
	[SerializeField]
	private float playerInterval_;

	/// <summary> ヒットエフェクトのプレハブ </summary>
	public GameObject HitEffectPrefab { get { return hitEffectPrefab_; } }
	
	/// <summary> ヒットエフェクトの発生数 </summary>
	public int HitEffectNumPerEnemy { get { return hitEffectNumPerEnemy_; } }

	/// <summary> 実際のヒットスケール </summary>
	public float HitScaleRate { get { return hitEffectScale_ * 0.01f; } }

	/// <summary> ヒットエフェクトが散る幅(対象の大きさに対する割合[%]) </summary>
	public float HitEffectPositionSizeRate { get { return hitEffectPositionSizeRate_; } }

	/// <summary> ヒットエフェクトの発生感覚【描画クライアントのみ】 </summary>
	public float HitEffectInterval { get { return hitEffectInterval_; } }

	/// <summary> 被ダメージ処理のエフェクト発生回数 [0..発生数-1] </summary>
	public int DamageExecuteTiming { get { return Mathf.Clamp( damageExecuteTiming_, 0, HitEffectNumPerEnemy - 1 ); } }

	/// <summary> ヒットエフェクト発生にかかる時間 </summary>
	public float TotalHitSeconds { get { return HitEffectInterval * HitEffectNumPerEnemy; } }
	
	/// <summary> 追撃コマンド使用間隔 </summary>
	public float ChaseCommandInterval { get { return chaseCommandInterval_; } }
	
	/// <summary> プレイヤー交代の間隔 </summary>
	public float PlayerInterval { get { return playerInterval_; } }
}
