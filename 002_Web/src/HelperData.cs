/*
 * Carries one helper player's profile and helper-character details for quest skipping. The
 * HelperInfo constructor fills every field from a resume response. The explicit constructor sets
 * only the player fields, leaving the character fields at zero. MakeWebPlayer and MakeWebYaorozu
 * copy the stored values back into Web.Player and Web.Yaorozu objects.
 */
using System;

/// <summary>
/// クエストスキップ用の抱擁季リスト格納着
/// </summary>
public class HelperData
{
    /// <summary>
    /// Leaves every property at its default: zero ids and levels, a null nickname and false flags.
    /// </summary>
    public HelperData()
    {

    }
    public HelperData(Web.ResponseQuestResume.HelperInfo info)
    {
        if (info == null)
        {
            // Null input is rejected before any field is read, because every assignment below
            // reads from info.
            throw new ArgumentNullException();
        }
        
        UniqueId                = info.player_unique_id;
        NickName                = info.player_nickname;
        Rank                    = info.player_rank;
        IsFollowing             = info.is_following;
        IsFollowed              = info.is_followed;
        YaorozuMasterId         = info.yaorozu_master_id;
        YaorozuLevel            = info.yaorozu_level;
        YaorozuStock            = info.yaorozu_stock;
        YaorozuEnhanceRank      = info.yaorozu_rank;
        YaorozuEquipment1MasterId = info.yaorozu_equipment_1_master_id;
        YaorozuEquipment2MasterId = info.yaorozu_equipment_2_master_id;
        // The helper is special only when both unique id and rank are 0 in the response; a nonzero
        // value in either makes it an ordinary helper.
        IsSpecific              = info.player_unique_id == 0 && info.player_rank == 0;
    }

    /// <summary>
    /// IsFollowed and all character fields are left at 0 or false, so MakeWebYaorozu on such an
    /// instance yields id 0.
    /// </summary>
    public HelperData(ulong uniqueId,
                        string nickName,
                        int rank,
                        bool isFollowing,
                        bool isSpecific)
    {
        UniqueId                = uniqueId;
        NickName                = nickName;
        Rank                    = rank;
        IsFollowing             = isFollowing;
        IsSpecific              = isSpecific;
    }

    /// <summary>
    /// ユニークID
    /// </summary>
    public ulong UniqueId { get; set; }

    /// <summary>
    /// ニックネーム
    /// </summary>
    public string NickName { get; set; }

    /// <summary>
    /// ランク
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// フォロー状態
    /// </summary>
    public bool IsFollowing { get; set; }

    /// <summary>
    /// 逆フォロー状態
    /// </summary>
    public bool IsFollowed { get; set; }

    /// <summary>
    /// 抱擁キャラクターのマスターID
    /// </summary>
    public int YaorozuMasterId { get; set; }

    /// <summary>
    /// 抱擁キャラクターのレベル
    /// </summary>
    public int YaorozuLevel { get; set; }

    /// <summary>
    /// 合成ストック数
    /// </summary>
    public int YaorozuStock { get; set; }

    /// <summary>
    /// 強化ランク(★)
    /// </summary>
    public int YaorozuEnhanceRank { get; set; }

    /// <summary>
    /// 装備1のマスターID
    /// </summary>
    public int YaorozuEquipment1MasterId { get; set; }

    /// <summary>
    /// 装備2のマスターID
    /// </summary>
    public int YaorozuEquipment2MasterId { get; set; }

    /// <summary>
    /// 特殊ヘルパー(常フォロー)フラグ
    /// </summary>
    public bool IsSpecific { get; set; }

    /// <summary>
    /// IsSpecific is not copied.
    /// </summary>
    public Web.Player MakeWebPlayer()
    {
        return new Web.Player
        {
            player_unique_id = UniqueId,
            player_rank = Rank,
            player_nickname = NickName,
            is_following = IsFollowing,
            is_followed = IsFollowed
        };
    }

    /// <summary>
    /// YaorozuEnhanceRank maps to material_enhance_rank, and the other fields map by matching name.
    /// </summary>
    public Web.Yaorozu MakeWebYaorozu()
    {
        return new Web.Yaorozu
        {
            id = YaorozuMasterId,
            level = YaorozuLevel,
            material_enhance_rank = YaorozuEnhanceRank,
            stock = YaorozuStock,
            equipment_1_master_id = YaorozuEquipment1MasterId,
            equipment_2_master_id = YaorozuEquipment2MasterId,
        };
    }
}
