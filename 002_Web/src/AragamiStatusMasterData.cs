/*
 * Holds an aragami's fixed combat stats (hp, strength, armor, hit count) as private serialized
 * fields behind read-only properties. AragamiMasterData embeds one as its status_ field.
 */
using UnityEngine;
using System;

[Serializable]
public class AragamiStatusMasterData
{
  [MasterDataField, SerializeField]
  private int hp_;

  public int Hp {
    get { return hp_; }
  }

  [MasterDataField, SerializeField]
  private int strength_;

  public int Stength {
    get { return strength_; }
  }

  [MasterDataField, SerializeField]
  private int armor_;

  public int Armor {
    get { return armor_; }
  }

  [MasterDataField, SerializeField]
  private int hitNum_;

  public int HitNum {
    get { return hitNum_; }
  }
}
