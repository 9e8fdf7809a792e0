/*
 * Holds one piece of equipment: its master row, an ability loaded from it, a unique id, the id of
 * the character it is attached to, and a reinforce level that scales its stats. Most properties
 * read straight from the master row. Hp, Strength, Sp and HitNum pass the master value through
 * CalculateReinforceParameter with the current reinforce level, and CalcReinforcePrice gives the
 * matching price curve. Every constructor ends up in the master-only one, and Load returns null
 * instead of an instance when the id is rejected or has no master row.
 */
using System;
using UnityEngine;

/// <summary>
/// 装備データ格納クラス
/// </summary>
[Serializable]
public class EquipmentData
{
    public static readonly int MaxEquipmentCount = 2;

    /// <summary>
    /// Only this field carries SerializeField; under Unity serialization the other private fields
    /// and the auto-properties are not serialized.
    /// </summary>
    [SerializeField]
    private int uniqueId_;

    /// <summary>
    /// 装着先の御霊のId(値がない場合は0、0以下の場合はそもそも存在しない) ※システム用
    /// </summary>
    private int userMasterId_;

    /// <summary>
    /// 強化点数(合成点数)[0-30]
    /// </summary>
    private int reinforce_;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EquipmentData(EquipmentMasterData masterData)
    {
        // A null master leaves Ability null and the other fields at their defaults, and every
        // property that reads MasterData then needs a non-null master.
        MasterData = masterData;
        if (MasterData == null)
        {
            return;
        }

        // Ability is resolved once, from the master's abilityId_, and is not refreshed later.
        Ability = AbilityData.Load(MasterData.abilityId_);

        userMasterId_ = 0;
        reinforce_ = 0;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EquipmentData(int masterId, int uniqueId) : this(EquipmentMasterData.Load(masterId), uniqueId)
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EquipmentData(EquipmentMasterData master, int uniqueId) : this(master)
    {
        // UniqueId is only assigned when a master exists, so a null master leaves it at 0.
        if (master == null)
        {
            return;
        }

        UniqueId = uniqueId;
    }

    /// <summary>
    /// マスタデータ
    /// </summary>
    public EquipmentMasterData MasterData
    {
        get; private set;
    }

    /// <summary>
    /// 装備マスターID
    /// </summary>
    public int MasterId
    {
        get { return MasterData.id_; }
    }

    /// <summary>
    /// 装備名称
    /// </summary>
    public string Name
    {
        get { return MasterData.name_; }
    }

    /// <summary>
    /// レアリティ
    /// </summary>
    public RarityValue.Type Rarity
    {
        get { return MasterData.rarity_; }
    }

    /// <summary>
    /// Level
    /// </summary>
    public int Level
    {
        get { return MasterData.level_; }
    }

    /// <summary>
    /// 強化制限Lv
    /// </summary>
    public int RestrictLevel
    {
        get { return MasterData.restrictLevel_; }
    }

    /// <summary>
    /// 武器カテゴリ
    /// </summary>
    public EquipmentCategory Category
    {
        get { return MasterData.category_; }
    }

    /// <summary>
    /// 武器属性
    /// </summary>
    public Element Element
    {
        get { return MasterData.fitableElement_; }
    }

    /// <summary>
    /// 体力(強化値込み)
    /// </summary>
    public int Hp
    {
        // Example: primalHp_ 10 at reinforce level 2 gives 10 × 1.08² ≈ 11.66, reported as 12.
        get { return CalculateReinforceParameter(reinforce_, MasterData.primalHp_); }
    }

    /// <summary>
    /// 力(強化値込み)
    /// </summary>
    public int Strength
    {
        get { return CalculateReinforceParameter(reinforce_, MasterData.primalStrength_); }
    }

    /// <summary>
    /// SP(強化値込み)
    /// </summary>
    public int Sp
    {
        get { return CalculateReinforceParameter(reinforce_, MasterData.primalSp_); }
    }

    /// <summary>
    /// 攻撃回数(強化値込み)
    /// </summary>
    public int HitNum
    {
        // The hit count uses the same compounding curve as the stats.
        get { return CalculateReinforceParameter(reinforce_, MasterData.hitNum_); }
    }

    /// <summary>
    /// アビリティ情報
    /// </summary>
    public AbilityData Ability
    {
        get; private set;
    }

    /// <summary>
    /// 姫神マスターID
    /// </summary>
    public int Himegami
    {
        get { return MasterData.himegami_; }
    }

    /// <summary>
    /// 姫神エフェクト
    /// </summary>
    public string HimegamiSkill
    {
        get { return MasterData.himegamiSkill_; }
    }

    /// <summary>
    /// 声(Beat)
    /// </summary>
    public int Voice1
    {
        get { return MasterData.voice1_; }
    }

    /// <summary>
    /// 声(進化)
    /// </summary>
    public int Voice2
    {
        get { return MasterData.voice2_; }
    }

    /// <summary>
    /// 御霊マスターID
    /// </summary>
    public int Yaorozu
    {
        get { return MasterData.yaorozu_; }
    }

    /// <summary>
    /// この装備が使えるイベント
    /// </summary>
    public int Event
    {
        get { return MasterData.eventMasterId_; }
    }

    /// <summary>
    /// アイコン画像パス
    /// </summary>
    public string Icon
    {
        get { return MasterData.icon_; }
    }

    /// <summary>
    /// 説明文文言
    /// </summary>
    public string Description
    {
        get { return MasterData.description_; }
    }

    /// <summary>
    /// 価格
    /// </summary>
    public int Price
    {
        get { return MasterData.sellPrice_; }
    }

    /// <summary>
    /// ユニークID
    /// </summary>
    public int UniqueId
    {
        get { return uniqueId_; }
        set { uniqueId_ = value; }
    }

    /// <summary>
    /// 装着先の御霊のUniqueId(値がない場合は0、0以下の場合はそもそも存在しない) ※システム用
    /// </summary>
    public int UserMasterId
    {
        get { return userMasterId_; }
    }

    /// <summary>
    /// 装着中のキャラがいるか
    /// </summary>
    public bool InUse
    {
        // InUse depends only on whether UniqueMasterData.IsValidId accepts the stored id, which
        // SetUserYaorozuMasterId sets and the constructor resets to 0.
        get { return UniqueMasterData.IsValidId(userMasterId_); }
    }

    /// <summary>
    /// 強化点数[0-30]
    /// </summary>
    public int ReinforceLevel
    {
        get { return reinforce_; }
        // Hp, Strength, Sp and HitNum recompute from reinforce_ on every read, so a new level
        // shows up at once; negative values are stored as 0.
        set { reinforce_ = Mathf.Max(0, value); }
    }

    /// <summary>
    /// 必要数
    /// </summary>
    public int NeedAmount
    {
        get { return MasterData.needAmount_; }
    }

    /// <summary>
    /// 強化値を最大にするために必要な強化ゲージのベース価格
    /// </summary>
    public int ReinforceBasePrice
    {
        get { return MasterData.reinforceBasePrice_; }
    }

    /// <summary>
    /// 装備中の御霊をセットする。※システム用
    /// </summary>
    public void SetUserYaorozuMasterId(int yaorozuMasterId)
    {
        // The value is stored without checks, and InUse reads it back through
        // UniqueMasterData.IsValidId.
        userMasterId_ = yaorozuMasterId;
    }

    /// <summary>
    /// A level of 0 or below returns param unchanged; otherwise param grows by 8% per level,
    /// compounded, and 0.5 is added before Mathf.RoundToInt. Example: param 10 at level 1 gives
    /// 10.8, plus 0.5 is 11.3, so the result is 11.
    /// </summary>
    public static int CalculateReinforceParameter(int reinforceLv, int param)
    {
        if (reinforceLv <= 0)
        {
            return param;
        }
        var f = param * Mathf.Pow(1.08f, reinforceLv);
        return Mathf.RoundToInt(f + 0.5f);
    }

    /// <summary>
    /// The price grows by 20% per level, compounded, is scaled by priceMulRate and rounded up, and
    /// negative levels count as 0. Example: basePrice 10, level 1 and rate 1.1 give 13.2, returned
    /// as 14.
    /// </summary>
    public static int CalcReinforcePrice(int reinforceLv, int basePrice, double priceMulRate)
    {
        double lv = Mathf.Max(0, reinforceLv);
        double p = basePrice * System.Math.Pow(1.2, lv) * priceMulRate;
        int res = (int)System.Math.Ceiling(p);
        return res;
    }

    /// <summary>
    /// idから武器をロードする。ただし、<see cref="UniqueMasterData.IsValidId(int)"/> が <see langword="false"/> である場合、<see langword="null"/>を返す
    /// そのマスタの武器がなかった場合も<see langword="null"/>を返す
    /// </summary>
    public static EquipmentData Load(int id)
    {
        // Ids rejected by UniqueMasterData.IsValidId return null before any master lookup.
        if (!UniqueMasterData.IsValidId(id))
        {
            return null;
        }

        EquipmentMasterData masterData = EquipmentMasterData.Load(id);
        if (masterData == null)
        {
            return null;
        }

        // The instance comes from the master-only constructor, so its UniqueId and reinforce level
        // are both 0.
        return new EquipmentData(masterData);
    }
}
