/*
 * Holds one helper player for menus: nickname, unique id, the follow relation in both directions,
 * a specific flag and the helper's character. Create builds it from a helper-select response and
 * returns null when the character master cannot be found. MakeHelperData converts it back into a
 * HelperData for the web layer.
 */
using Web;

public class MenuHelperData
{
    private readonly string nickName_;
    private readonly ulong playerUniqueId_;
    private readonly MenuProperty.RelationType rerationId_;
    private readonly MenuCharacterData characterData_;

    /// <summary>
    /// Builds a helper with no follow flags, so the relation is None.
    /// </summary>
    public MenuHelperData(ulong playerId, string playerName, MenuCharacterData characterData, bool isSpecific)
        : this(playerId, playerName, false, false, characterData, isSpecific)
    {
    }

    public MenuHelperData(ulong playerId, string playerName, bool isFollowFromMyself, bool isFollowFromOther, MenuCharacterData characterData, bool isSpecific)
    {
        nickName_ = playerName;
        playerUniqueId_ = playerId;
        characterData_ = characterData;

        int n = 0;
        if (isFollowFromMyself)
        {
            n |= 0x01;
        }
        if (isFollowFromOther)
        {
            n |= 0x02;
        }

        var type = MenuProperty.RelationType.None;
        switch (n)
        {
            case 1: type = MenuProperty.RelationType.FromMyselfToOther; break;
            case 2: type = MenuProperty.RelationType.FromOtherToMyself; break;
            case 3: type = MenuProperty.RelationType.EachOther; break;
        }
        rerationId_ = type;
        IsSpecific = isSpecific;
    }

    public string NickName { get { return nickName_; } }
    public ulong PlayerUniqueId { get { return playerUniqueId_; } }
    /// <summary>
    /// Both follow flags are decoded back from the stored relation, so they always match what the
    /// constructor encoded.
    /// </summary>
    public bool IsFollowFromMyself { get { return rerationId_ == MenuProperty.RelationType.FromMyselfToOther || rerationId_ == MenuProperty.RelationType.EachOther; } }
    public bool IsFollowFromOther { get { return rerationId_ == MenuProperty.RelationType.FromOtherToMyself || rerationId_ == MenuProperty.RelationType.EachOther; } }
    public bool IsSpecific { get; private set; }
    public MenuProperty.RelationType Relation { get { return rerationId_; } }
    public MenuCharacterData CharacterData { get { return characterData_; } }

    /// <summary>
    /// Character fields are copied only when character data exists. Each equipment id is copied
    /// only when the array reaches that slot and the slot is not null, so empty slots keep
    /// HelperData's defaults.
    /// </summary>
    public HelperData MakeHelperData()
    {
        var helper = new HelperData();
        helper.UniqueId = PlayerUniqueId;
        helper.NickName = NickName;
        helper.IsFollowing = IsFollowFromMyself;
        helper.IsFollowed = IsFollowFromOther;
        helper.IsSpecific = IsSpecific;
        if (CharacterData != null && CharacterData.Data != null)
        {
            helper.YaorozuMasterId = CharacterData.Data.MasterId;
            helper.YaorozuLevel = CharacterData.Data.Level;
            helper.YaorozuEnhanceRank = CharacterData.Data.EnhancedRank;
            helper.YaorozuStock = CharacterData.Data.StockedValue;

            if (0 < CharacterData.Data.EquipmentStatus.Length)
            {
                var equip = CharacterData.Data.EquipmentStatus[0];
                if (equip != null)
                {
                    helper.YaorozuEquipment1MasterId = equip.MasterId;
                }

                if (1 < CharacterData.Data.EquipmentStatus.Length)
                {
                    equip = CharacterData.Data.EquipmentStatus[1];
                    if (equip != null)
                    {
                        helper.YaorozuEquipment2MasterId = equip.MasterId;
                    }
                }
            }
        }
        return helper;
    }

    /// <summary>
    /// Helpers built from a response are never marked specific.
    /// </summary>
    public static MenuHelperData Create(Web.ResponseHelperSelect.HelperInfo info)
    {
        var yaorozu = MakeCharacterData(info.yaorozu_info);
        if (yaorozu == null)
        {
            // 対象がいない場合は助っ人なしとして処理.
            return null;
        }

        return new MenuHelperData(info.player_info.player_unique_id, info.player_info.player_nickname, info.player_info.is_following, info.player_info.is_followed, yaorozu, false);
    }

    /// <summary>
    /// Reads the character master from the resident menu data when that singleton exists, and loads
    /// it directly otherwise. A missing master returns null.
    /// </summary>
    private static MenuCharacterData MakeCharacterData(Web.Yaorozu info)
    {
        YaorozuMasterData charaMaster = null;
        if (SingletonBehaviour<MenuResidentData>.Instance != null)
        {
            charaMaster = MenuResidentData.YaorozuMaster.Get(info.id);
        }
        else
        {
            charaMaster = YaorozuMasterData.Load(info.id);
        }

        if (charaMaster == null)
        {
            return null;
        }

        // There are always two equipment slots. An id of 0 leaves that slot null, and each loaded
        // piece is placed at index 0 or 1 to match its slot.
        var equipment = new EquipmentData[2];
        if (info.equipment_1_master_id != 0)
        {
            var e = EquipmentMasterData.Load(info.equipment_1_master_id);
            equipment[0] = new EquipmentData(e, 0);
        }
        if (info.equipment_2_master_id != 0)
        {
            var e = EquipmentMasterData.Load(info.equipment_2_master_id);
            equipment[1] = new EquipmentData(e, 1);
        }

        var characterData = new MenuCharacterData(new YaorozuData(charaMaster, equipment), -1);
        characterData.Data.SetRank(info.material_enhance_rank);
        characterData.Data.SetStockedValue(info.stock);
        characterData.Data.SetLevel(info.level, true);

        return characterData;
    }
}
