/*
 * Wraps one enhance-table master row together with the skill and ability ids it selects from a
 * character's master data. The row's skill1_, skill2_ and ability1_ to ability3_ values are used
 * as indexes into the matching id arrays of YaorozuMasterData. Each lookup is held as an IdData,
 * which records whether the index hit an entry, the id found, and whether a non-zero index was
 * used.
 */
using UnityEngine;

/// <summary>
/// 強化テーブルに登録されているステータスとスキルをまとめたもの
/// </summary>
public class EnhanceData
{
    /// <summary>
    /// キーにskillやabilityをセットすればキーに対する情報を返してくれるクラス
    /// </summary>
    public class IdData
    {
        private bool isValid_;
        private bool isEvolve_;
        private string id_;

        /// <summary>
        /// index picks one entry of ids; a null array or an index outside 0 to Length-1 gives an
        /// IdData with IsValid false, IsEvolve false and an empty Id, and IsValid tells the two
        /// cases apart.
        /// </summary>
        public IdData(int index, string[] ids)
        {
            if (ids == null || index < 0 || index >= ids.Length)
            {
                id_ = string.Empty;
                isValid_ = false;
                isEvolve_ = false;
                return;
            }

            isValid_ = true;
            // Index 0 counts as the non-evolved entry and any other in-range index sets IsEvolve.
            // Example: index 1 of ["a", "b"] gives Id "b", IsValid true and IsEvolve true.
            isEvolve_ = index != 0;
            id_ = ids[index];
        }

        /// <summary>
        /// データがあっているかどうか
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid_;
            }
        }

        /// <summary>
        /// 進化状態か
        /// </summary>
        public bool IsEvolve
        {
            get
            {
                return isEvolve_;
            }
        }

        /// <summary>
        /// スキルIdかアビリティId
        /// </summary>
        public string Id
        {
            get
            {
                return id_;
            }
        }
    }

    /// <summary>
    /// マスターデータ
    /// </summary>
    private EnhanceTableMasterData masterData_;

    /// <summary>
    /// スキル
    /// </summary>
    private EnhanceData.IdData[] skill_;

    /// <summary>
    /// アビリティ
    /// </summary>
    private EnhanceData.IdData[] ability_;

    /// <summary>
    /// enhanceData and yaorozuData are dereferenced at once, so neither may be null.
    /// </summary>
    public EnhanceData(EnhanceTableMasterData enhanceData, YaorozuMasterData yaorozuData)
    {
        masterData_ = enhanceData;

        // There are two skill slots and three ability slots, and slot n pairs the master row's
        // n-th index field with the character's n-th id list.
        skill_ = new EnhanceData.IdData[2];
        ability_ = new EnhanceData.IdData[3];

        skill_[0] = new EnhanceData.IdData(masterData_.skill1_, yaorozuData.skillIdList1_);
        skill_[1] = new EnhanceData.IdData(masterData_.skill2_, yaorozuData.skillIdList2_);

        ability_[0] = new EnhanceData.IdData(masterData_.ability1_, yaorozuData.abilityIdList1_);
        ability_[1] = new EnhanceData.IdData(masterData_.ability2_, yaorozuData.abilityIdList2_);
        ability_[2] = new EnhanceData.IdData(masterData_.ability3_, yaorozuData.abilityIdList3_);
    }

    /// <summary>
    /// マスターデータ
    /// </summary>
    public EnhanceTableMasterData MasterData
    {
        get
        {
            return masterData_;
        }
    }

    /// <summary>
    /// スキルId(キーを元に判別する)
    /// </summary>
    public EnhanceData.IdData[] SkillId
    {
        // The internal array is returned without copying: slot 0 comes from skill1_ with
        // skillIdList1_, and slot 1 from skill2_ with skillIdList2_.
        get
        {
            return skill_;
        }
    }

    /// <summary>
    /// アビリティId(キーを元に判別する)
    /// </summary>
    public EnhanceData.IdData[] AbilityId
    {
        get
        {
            return ability_;
        }
    }
}
