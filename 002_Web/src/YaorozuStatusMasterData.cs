/*
 * Holds a yaorozu's base stats (hp, sp, strength, hit count), each paired with a float growth
 * value. They are private serialized fields behind read-only properties, and YaorozuMasterData
 * embeds one as status_.
 */
using System;
using UnityEngine;

[Serializable]
public class YaorozuStatusMasterData
{
	[MasterDataField, SerializeField]
	private int hp_;

  public int BaseHp {
    get { return hp_; }
  }

	/// <summary>
	/// Growth values are floats while the base values are integers, so code that combines them must
	/// convert between the two.
	/// </summary>
	[MasterDataField, SerializeField]
  private float hpGrowth_;

  public float HpGrowth {
    get { return hpGrowth_; }
  }

	[MasterDataField, SerializeField]
	private int sp_;

  public int BaseSp {
    get { return sp_; }
  }

	[MasterDataField, SerializeField]
	private float spGrowth_;

  public float SpGrowth {
    get { return spGrowth_; }
  }

	[MasterDataField, SerializeField]
	private int strength_;

  public int BaseStrength {
    get { return strength_; }
  }

	[MasterDataField, SerializeField]
	private float strengthGrowth_;

  public float StrengthGrowth {
    get { return strengthGrowth_; }
  }

	[MasterDataField, SerializeField]
	private int hitNum_;

  public int BaseHitNum {
    get { return hitNum_; }
  }

	[MasterDataField, SerializeField]
	private float hitNumGrowth_;

  public float HitNumGrowth {
    get { return hitNumGrowth_; }
  }
}
