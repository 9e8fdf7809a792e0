/*
 * Holds inspector-set settings for battle hit text as a ScriptableObject asset. It stores prefabs
 * for each element's damage, HP and SP heals, SP damage, miss and total damage. It also stores a
 * cache size, separate total-damage offsets for each team, and the limits and exponent for font
 * scaling. All values are exposed read-only through properties. CalcDamageFontScale turns a damage
 * ratio into a clamped font scale.
 */
using UnityEngine;

/// <summary>
/// ダメージ表示等の各種設定。
/// </summary>
public class BattleHitTextParameter : ScriptableObject
{
	[SerializeField]
	private GameObject damageFire_ = null;
	[SerializeField]
	private GameObject damageWater_ = null;
	[SerializeField]
	private GameObject damageLeaf_ = null;
	[SerializeField]
	private GameObject damageLight_ = null;
	[SerializeField]
	private GameObject damageDark_ = null;
	[SerializeField]
	private GameObject damageVoid_ = null;

	[SerializeField]
	private GameObject healHp_ = null;
	[SerializeField]
	private GameObject healSp_ = null;
	[SerializeField]
	private GameObject damageSp_ = null;
	[SerializeField]
	private GameObject miss_ = null;

	/// <summary>
	/// 有効数字に関わらず最大で<see cref="cacheSize_"/>インスタンス確保しておく。
	/// </summary>
	[SerializeField]
	private int cacheSize_ = 5;

	[SerializeField]
	private GameObject totalDamage_ = null;
	[SerializeField]
	private Vector2 totalDamageOffsetAlly_;
	[SerializeField]
	private Vector2 totalDamageOffsetEnemy_;

	[SerializeField]
	private float damageFontScaleMin_ = 0.5f;
	[SerializeField]
	private float damageFontScaleMax_ = 2f;
	[SerializeField]
	private float damageFontScalePower_ = 0.5f;

	public GameObject DamageFire { get { return damageFire_; } }
	public GameObject DamageWater { get { return damageWater_; } }
	public GameObject DamageLeaf { get { return damageLeaf_; } }
	public GameObject DamageLight { get { return damageLight_; } }
	public GameObject DamageDark { get { return damageDark_; } }
	public GameObject DamageVoid { get { return damageVoid_; } }

	public GameObject HealHp { get { return healHp_; } }
	public GameObject HealSp { get { return healSp_; } }
	public GameObject DamageSp { get { return damageSp_; } }
	public GameObject Miss { get { return miss_; } }
	public int CacheSize { get { return cacheSize_; } }

	public GameObject TotalDamage { get { return totalDamage_; } }
	/// <summary>
	/// Ally gets the ally offset. Every other team value falls back to the enemy offset.
	/// </summary>
	public Vector2 GetTotalDamageOffset(BattleInfo.Team team) { return team == BattleInfo.Team.Ally ? totalDamageOffsetAlly_ : totalDamageOffsetEnemy_; }

	public float DamageFontScaleMin { get { return damageFontScaleMin_; } }
	public float DamageFontScaleMax { get { return damageFontScaleMax_; } }
	public float DamageFontScalePower { get { return damageFontScalePower_; } }
	/// <summary>
	/// 渡されたダメージ割合に基づいてフォントサイズの倍率を算出する。
	/// </summary>
	/// <param name="coef">ダメージ割合（おおむね / MaxHP の割合）。0から1。</param>
	/// <returns>
	/// 入力と同じ割合であればフォントサイズも同じ。ダメージが小さいと差が小さくなる。大きいと大きくなる。
	/// （入力ー出力）のグラフが凹型になる。
	/// </returns>
	public float CalcDamageFontScale(float coef)
	{
		// Raises the ratio to DamageFontScalePower, then clamps it between the min and max. With
		// the defaults of 0.5, 0.5 and 2: coef 0.25 gives 0.5, coef 1 gives 1, and coef 0.04 gives
		// 0.2, which is clamped up to 0.5. A power below 1 pulls small ratios toward 1, and coef 0
		// always ends at the minimum.
		return Mathf.Clamp(Mathf.Pow(coef, DamageFontScalePower), DamageFontScaleMin, DamageFontScaleMax);
	}
}
