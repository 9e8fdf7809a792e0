/*
 * Holds one row of an enhance table: a table id and rank, a zenny value, up to five material id
 * and count pairs, two skill and three ability indices, and hp, sp, strength, hit and limit
 * values. Load returns every row for a table id as an array through EnhanceTableDataBundle.
 */
using System;


[Serializable]
public class EnhanceTableMasterData
{
    /// <summary>
    /// id_ is the only field without SQLField. The SQL-side name "id" goes to tableId_ instead,
    /// through SQLFieldRename.
    /// </summary>
    [MasterDataField] public int id_;
    [MasterDataField][SQLField][SQLFieldRename("id")] public string tableId_;
    [MasterDataField][SQLField] public int rank_;
    [MasterDataField][SQLField] public int zenny_;
    /// <summary>
    /// The SQLFieldRename strings do not follow the field names: needCountN_ carries
    /// material_num_N, skillN_ carries skill_N_index, hitNum_ carries hit and limitLv_ carries
    /// limit_level.
    /// </summary>
    [MasterDataField][SQLField][SQLFieldRename("material_id_1")] public int materialId1_;
    [MasterDataField][SQLField][SQLFieldRename("material_num_1")] public int needCount1_;
    [MasterDataField][SQLField][SQLFieldRename("material_id_2")] public int materialId2_;
    [MasterDataField][SQLField][SQLFieldRename("material_num_2")] public int needCount2_;
    [MasterDataField][SQLField][SQLFieldRename("material_id_3")] public int materialId3_;
    [MasterDataField][SQLField][SQLFieldRename("material_num_3")] public int needCount3_;
    [MasterDataField][SQLField][SQLFieldRename("material_id_4")] public int materialId4_;
    [MasterDataField][SQLField][SQLFieldRename("material_num_4")] public int needCount4_;
    [MasterDataField][SQLField][SQLFieldRename("material_id_5")] public int materialId5_;
    [MasterDataField][SQLField][SQLFieldRename("material_num_5")] public int needCount5_;
    [MasterDataField][SQLField][SQLFieldRename("skill_1_index")] public int skill1_;
    [MasterDataField][SQLField][SQLFieldRename("skill_2_index")] public int skill2_;
    [MasterDataField][SQLField][SQLFieldRename("ability_1_index")] public int ability1_;
    [MasterDataField][SQLField][SQLFieldRename("ability_2_index")] public int ability2_;
    [MasterDataField][SQLField][SQLFieldRename("ability_3_index")] public int ability3_;
    [MasterDataField][SQLField] public int hp_;
    [MasterDataField][SQLField] public int sp_;
    [MasterDataField][SQLField] public int strength_;
    [MasterDataField][SQLField][SQLFieldRename("hit")] public int hitNum_;
    [MasterDataField][SQLField][SQLFieldRename("limit_level")] public int limitLv_;

    public static EnhanceTableMasterData[] Load(string tableId)
    {
        return EnhanceTableDataBundle.Load(tableId);
    }
}
