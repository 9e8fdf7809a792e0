/*
 * Holds per-user game state: player, statistics, eight parties, global variables, login bonus,
 * menu check parameters and tutorial progress. Item tables are not stored here; each list property
 * reads through to the shared UserPossessionData singleton, so every UserData instance sees the
 * same inventory. ApplyReward routes each part of a server reward to the Add methods, which
 * forward to those tables. SetPlayerDoneCondition allows only certain transitions of tutorial
 * progress unless the check is bypassed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NorneRel;
using UnityEngine;

[Serializable]
public class UserData
{
    public UserData()
    {
        // Creates eight parties whose UniqueId is index + 1, giving 1 through 8.
        PartyList = new PartyData[8];
        for (int i = 0; i < 8; ++i) {
            var partyData = new PartyData();
            PartyList[i] = partyData;
            partyData.UniqueId = i + 1;
        }

        // Gives GlobalVariable a fresh table before any caller can read it.
        InitGlobalVariable(null);
        MessageBoxIdList  = new List<int>();
        loginCheck_ = new MenuLoginParameter();
        homeInfoCheck_ = new MenuHomeInfoCheck.Param();
        ChallengeMode = MenuChallengeManager.Mode.Daily;
        PlayerDoneCondition = MenuProperty.PlayerDone.None;
    }

    private PlayerData player_ = new PlayerData();
    public PlayerData Player {
        get { return player_; }
        set { player_ = value; }
    }

    private PlayerStatisticsData statistics_ = new PlayerStatisticsData();
    public PlayerStatisticsData Statistics {
        get { return statistics_; }
        set { statistics_ = value; }
    }

    /// <summary>
    /// This and the other list properties below look the singleton up on every access instead of
    /// caching a table reference.
    /// </summary>
    public UserWarTicketDataTable WarTicketList
    {
        get { return Possessions.WarTicketList; }
    }

    public UserLotteryCardDataTable LotteryCardList
    {
        get { return Possessions.LotteryCardList; }
    }

    public UserYaorozuDataTable YaorozuList
    {
        get { return Possessions.YaorozuList; }
    }

    public UserAssistCharacterDataTable AssistCharacterList
    {
        get { return Possessions.AssistCharacterList; }
    }

    public UserMapItemDataTable MapItemList
    {
        get { return Possessions.MapItemList; }
    }

    public UserPresentItemDataTable PresentItemList
    {
        get { return Possessions.PresentItemList; }
    }

    public UserMaterialDataTable MaterialList
    {
        get { return Possessions.MaterialList; }
    }

    public UserEquipmentDataTable EquipmentList
    {
        get { return Possessions.EquipList; }
    }

    public UserEventPointDataTable EventPointList
    {
        get { return Possessions.EventPointList; }
    }

    public UserYaorozuLikabilityTable YaorozuLikabilityList
    {
        get { return Possessions.YaorozuLikabilityList; }
    }

    private UserPossessionData Possessions
    {
        get { return Singleton<UserPossessionData>.Instance; }
    }

    // 최대 8개의 파티
    public PartyData[] PartyList { get; set; }

    /// <summary> ユーザ毎に異なる変数 </summary>
    public VariableData GlobalVariable { get; private set; }

    private LoginBonusData loginBonus_ = new LoginBonusData();
    public LoginBonusData LoginBonus {
        get { return loginBonus_; }
        set { loginBonus_ = value; }
    }

    public List<int> MessageBoxIdList{ get; set; }

    private MenuLoginParameter loginCheck_;
    public MenuLoginParameter LoginCheck {
        get { return loginCheck_; }
    }

    private MenuHomeInfoCheck.Param homeInfoCheck_;
    public MenuHomeInfoCheck.Param HomeInfoCheckParam {
        get { return homeInfoCheck_; }
    }

    public int PausedQuestMasterId { get; set; }
    public MenuChallengeManager.Mode ChallengeMode { get; set; }

    public MenuProperty.PlayerDone PlayerDoneCondition { get; private set; }
    public bool IsBoughtBegginerPack { get; private set; }

    /// <summary>
    /// Replaces the whole table, so subscribers to the old table's OnValueSetAsObservable stop
    /// receiving changes. isMine false loads the server values without raising change events or
    /// requesting a local save.
    /// </summary>
    public void InitGlobalVariable(Web.ResponseSaveDataDownload.PlayerParameter[] data)
    {
        GlobalVariable = new VariableData();
        foreach (var param in data.SelfOrEmpty()) {
            GlobalVariable.SetValue(param.name, param.value, isMine: false);
        }
    }
    
    /// <summary>
    /// Calls are compiled out unless a FALSE symbol is defined. The method fills the user with test
    /// data by shuffling master data through Guid ordering and taking fixed counts.
    /// </summary>
    [Conditional("FALSE")]
    public void SET_DEFAULT_USER_DATA()
    {
        Player.SetDefault();
        Statistics.SetDefault();

        WarTicketList.Clear();
        foreach (var warTicket in WarTicketMasterData.LoadAll().OrderBy(_ => Guid.NewGuid()).Take(3)) {
            AddWarTicket(warTicket.id_, 3);
        }

        LotteryCardList.Clear();
        foreach (var lotteryCard in LotteryCardMasterData.LoadAll().OrderBy((x) => Guid.NewGuid()).Take(2)) {
            AddLotteryCard(lotteryCard.id_, 10);
        }

        EquipmentList.Clear();
        // The index gives sequential unique IDs 1 through 64 to the 64 random equipments.
        foreach(var eq in EquipmentMasterData.LoadAll().OrderBy(x => Guid.NewGuid()).Take(64).Select((v, i) => new { id = v.id_, uniqId = i + 1 })) {
            AddEquipment(eq.id, eq.uniqId);
        }

        YaorozuList.Clear();
        foreach(var yaorozu in YaorozuMasterData.LoadAll().Where((y) => !y.character_.IsAragamiOnly).OrderBy((x) => Guid.NewGuid())) {
            AddYaorozu(yaorozu.character_.id_, 1, 0, 0, 0, 0, 0);
        }

        AssistCharacterList.Clear();
        foreach (var assistChara in AssistCharacterMasterDataBundle.Load().values_) {
            AddAssistCharacter(assistChara.Id);
        }

        MaterialList.Clear();
        foreach(var material in MaterialMasterDataBundle.LoadAll().OrderBy(_ => Guid.NewGuid()).Take(3))
        {
            AddMaterial(material.id_, 100);
        }

        MapItemList.Clear();
        foreach(var item in MapItemMasterDataBundle.Load().values_.OrderBy(_ => Guid.NewGuid()).Take(15)) {
            AddMapItem(item.id_, 5);
        }

        GlobalVariable.AddValue("Test", 1234);

        // Eight rows of three slots, one row per party, where each value indexes
        // YaorozuList.Values and -1 means an empty slot. For example, party 4 (i = 3) is empty,
        // and party 6 (i = 5) fills only its middle slot with index 12.
        var partyDefinition = new int[]{
            0,  1,  2,
            3,  4,  5,
            6,  7,  8,
            -1, -1, -1,
            9,  10, 11,
            -1, 12, -1,
            13, 14, 15,
            16, 17, 18,
        };
        for (int i = 0; i < PartyList.Length; ++i) {
            var party = PartyList[i];
            party.UniqueId = i + 1;
            for (int j = 0; j < 3; ++j) {
                int posi = partyDefinition[(i * 3) + j];
                // ElementAt needs at least 19 yaorozu for index 18 and throws
                // ArgumentOutOfRangeException otherwise.
                var yaorozuData = posi < 0 ? null : YaorozuList.Values.ElementAt(posi);
                party.Set(yaorozuData, posi);
            }
        }

        LoginBonus.SetDefault();

        IsBoughtBegginerPack = false;
    }

    // 便宜上はここでリワードの付与処理をしておくけど
    public void ApplyReward(Web.Reward reward)
    {
        if (reward == null) { return; }

        // Zenny goes straight onto Player here, whereas AddZenny goes through the possession
        // table.
        Player.Zenny += reward.got_zenny;

        // Rank only rises. A value of 0 or less is ignored, and a reward of rank 5 leaves a rank 7
        // player at 7.
        if (reward.player_rank > 0 && reward.player_rank > Player.Rank) {
            Player.Rank = reward.player_rank;
        }

        // These collections are iterated directly, so each must be non-null or foreach throws
        // NullReferenceException; only likabilities is wrapped with SelfOrEmpty.
        foreach (var e in reward.equipments) {
            AddEquipment(e.MasterID, e.id);
        }

        foreach (var y in reward.yaorozus) {
            AddYaorozu(y.id, y.yaorozu_level, y.yaorozu_exp, y.yaorozu_stock_num, 0, y.equipment1, y.equipment2);
            // A yaorozu entry that carries a converted item also adds that item, unless its type
            // is Yaorozu or Equip, which AddConvertedItem drops.
            if (y.IsConvertItem) { AddConvertedItem(y.convert_item.ItemType, y.convert_item.item_id, y.convert_item.item_num); }
        }

        foreach (var m in reward.materials) {
            AddMaterial(m.item_id, m.item_num);
        }

        foreach (var warTicket in reward.war_tickets) {
            AddWarTicket(warTicket.item_id, warTicket.item_num);
        }

        foreach (var mapItem in reward.map_items) {
            AddMapItem(mapItem.item_id, mapItem.item_num);
        }

        foreach (var lotteryCard in reward.lottery_cards) {
            AddLotteryCard(lotteryCard.item_id, lotteryCard.item_num);
        }

        // Free and value spirit balls both add by their MasterID through the same private
        // overload.
        foreach (var spiritBall in reward.free_spirit_balls) {
            AddSpiritBall(spiritBall.MasterID, spiritBall.item_num);
        }

        foreach (var spiritBall in reward.value_spirit_balls) {
            AddSpiritBall(spiritBall.MasterID, spiritBall.item_num);
        }

        foreach (var mapItem in reward.quest_items) {
            AddMapItem(mapItem.item_id, mapItem.item_num);
        }

        foreach (var presentItem in reward.present_items) {
            AddPresentItem(presentItem.item_id, presentItem.item_num);
        }

        foreach (var pc in reward.assist_characters) {
            AddAssistCharacter(pc.item_id);
        }

        // Each likability gain is added first, and then its bonus items are added only when
        // UniqueMasterData.IsValidId accepts the item id.
        foreach (var like in reward.likabilities.SelfOrEmpty()) {
            AddLikability(like.yaorozu_master_id, like.got_likability);
            if (like.bonus_item != null) {
                foreach (var item in like.bonus_item) {
                    if (UniqueMasterData.IsValidId(item.item_id))
                        AddConvertedItem(item.ItemType, item.item_id, item.item_num);
                }
            }
        }
    }

    public bool AddEquipment(int masterID, int uniqueID)
    {
        // Equipment is added through the Equip entry of the possession map rather than a named
        // table, and takes a unique instance ID instead of a count.
        return Possessions.Possessions[ItemType.Equip].AddItem(masterID, uniqueID);
    }

    public bool AddYaorozu(int masterID, int level, int exp, int stock, int enhanceRank, int equipment1, int equipment2)
    {
        return YaorozuList.AddItem(masterID, level, exp, stock, enhanceRank, equipment1, equipment2);
    }

    public bool AddAssistCharacter(int masterID)
    {
        // Assist characters are added with 0 as the second argument; no count is passed.
        return AssistCharacterList.AddItem(masterID, 0);
    }

    public bool AddMaterial(int masterID, int itemNum)
    {
        return MaterialList.AddItem(masterID, itemNum);
    }

    public bool AddWarTicket(int masterID, int itemNum)
    {
        return WarTicketList.AddItem(masterID, itemNum);
    }

    public bool AddMapItem(int masterID, int itemNum)
    {
        return MapItemList.AddItem(masterID, itemNum);
    }

    public bool AddLotteryCard(int masterID, int itemNum)
    {
        return LotteryCardList.AddItem(masterID, itemNum);
    }

    public bool AddPresentItem(int masterID, int itemNum)
    {
        return PresentItemList.AddItem(masterID, itemNum);
    }

   public bool AddLikability(int yaorozuMasterId, int value)
   {
       return YaorozuLikabilityList.AddLikability(yaorozuMasterId, value);
   }

   public void AddEventPoint(int eventId, int point)
   {
       Possessions.EventPointList.AddItem(eventId, point);
   }

    /// <summary>
    /// Yaorozu and Equip types return without adding anything; every other type goes to the
    /// possession table with its count.
    /// </summary>
    private void AddConvertedItem(ItemType itemType, int itemId, int itemNum)
    {
        if (itemType == ItemType.Yaorozu || itemType == ItemType.Equip)
            return;

        Possessions.AddItem(itemType, itemId, itemNum);
    }

    public void AddZenny(int zenny)
    {
        // Zenny is stored under id 0.
        AddItem(ItemType.Zenny, 0, zenny);
    }

    private void AddSpiritBall(int id, int value)
    {
        AddItem(ItemType.SpiritBall, id, value);
    }

    public void AddSpiritBall(bool isValueSpiritBall, int value)
    {
        // Value spirit balls use id 1 and free ones id 0, so AddSpiritBall(true, 5) adds 5 to
        // SpiritBall id 1.
        AddSpiritBall(isValueSpiritBall ? 1 : 0, value);
    }

    public void AddEventPoint(int value)
    {
       AddItem(ItemType.EventPoint, 0, value);
    }

    public bool IsItemMaxNum(ItemType type, int id)
    {
        return Possessions.IsItemMaxNum(type, id);
    }

    public bool AddItem(ItemType type, int id, int numOrLevelOrUniqId, object args = null)
    {
        return Possessions.AddItem(type, id, numOrLevelOrUniqId, args);
    }

    /// <summary>
    /// With isCheck, the allowed moves are these: from None, any state; from Prologue, only
    /// Chapter_1_1; from Chapter_1_1, none; from TutorialGacha, anything except TutorialQuest or
    /// None; from TutorialQuest, anything except None. Any other current state blocks every change.
    /// For example, with the state at TutorialGacha, asking for TutorialQuest leaves it unchanged.
    /// isCheck false assigns id unconditionally.
    /// </summary>
    public void SetPlayerDoneCondition(MenuProperty.PlayerDone id, bool isCheck = true)
    {
        if (isCheck) {
            switch (PlayerDoneCondition) {
            case MenuProperty.PlayerDone.Prologue:
                if (id != MenuProperty.PlayerDone.Chapter_1_1) { return; }
                break;
            case MenuProperty.PlayerDone.Chapter_1_1:
                return;
            case MenuProperty.PlayerDone.TutorialGacha:
                switch (id) {
                case MenuProperty.PlayerDone.TutorialQuest : return;
                case MenuProperty.PlayerDone.None          : return;
                }
                break;
            case MenuProperty.PlayerDone.TutorialQuest :
                if (id == MenuProperty.PlayerDone.None) { return; }
                break;
            case MenuProperty.PlayerDone.None:
                break;
            default:
                return;
            }
        }
        PlayerDoneCondition = id;
    }

    public int GetItemStockNum(ItemType type, int id)
    {
        return Possessions.GetStockNum(type, id);
    }

    public int GetItemDisplayStockNum(ItemType type, int id)
    {
        return Possessions.GetDisplayStockNum(type, id);
    }

    public int MaxOwnableNum(ItemType type, int id)
    {
        return Possessions.MaxOwnableNum(type, id);
    }

    public int MaxDisplayNum(ItemType type, int id)
    {
        return Possessions.MaxDisplayNum(type, id);
    }

    public void SetBoughtBegginerPack(bool isBought = true)
    {
        IsBoughtBegginerPack = isBought;
    }
}
