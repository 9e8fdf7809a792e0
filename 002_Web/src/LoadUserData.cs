/*
 * Holds the player's save data as a singleton and fills it in two passes. Load runs a save-data
 * download through MenuWebOperator as a coroutine, and on success SetUp copies the server response
 * into UserData and then overlays favorite flags kept in the local save. SaveLocalData writes
 * those flags back, and InitLocalData discards everything and deletes the local files. The static
 * User and Player accessors read through the singleton each time, so they follow a reset to the
 * new UserData.
 */
using System.Collections;
using System.Linq;

using Web;

public class LoadUserData : Singleton<LoadUserData>
{
    public static UserData      User    { get { return Singleton<LoadUserData>.Instance.Data; } }
    public static PlayerData    Player  { get { return Singleton<LoadUserData>.Instance.Data.Player; } }

    bool isLoadComplete_;

    UserData userData_ = new UserData();


    public static void ApplyReward(Reward reward)
    {
        User.ApplyReward(reward);
    }

    public LoadUserData()
    { }

    public UserData Data { get { return userData_; } }
    public bool IsLoadComplete { get { return isLoadComplete_; } }

    public string LocalSaveDataPassword { get; private set; }

    /// <summary>
    /// Yields the web operator until the download ends. On error it stops with IsLoadComplete still
    /// false and the data untouched; on success SetUp runs before the flag is raised, so code
    /// waiting on IsLoadComplete sees filled data.
    /// </summary>
    public IEnumerator Load()
    {
        isLoadComplete_ = false;

        var request = new RequestSaveDataDownload();
        var webOperator = new MenuWebOperator<ResponseSaveDataDownload>(request);
        yield return webOperator;

        if (webOperator.Error) { yield break; }

        var content = webOperator.Success;
        SetUp(content);
        isLoadComplete_ = true;
    }


    /// <summary>
    /// Server data must come first: SetUpLocal only marks favorites on entries already in the lists
    /// and skips ids it cannot find.
    /// </summary>
    public void SetUp(ResponseSaveDataDownload content)
    {
        SetupByServerResponse(content);
        SetUpLocal();
    }

    void SetupByServerResponse(ResponseSaveDataDownload content)
    {
        // A null response or missing player_info leaves all existing data as it was, yet Load
        // still reports completion afterwards.
        if (content == null || content.player_info == null) { return; }

        LocalSaveDataPassword = content.secret;

        userData_.PausedQuestMasterId = content.paused_quest_master_id;

        // Only the first true flag in this chain is applied, so a response with both
        // player_prologue_done and player_first_chapter_done sets Chapter_1_1; with none true, no
        // condition is set.
        if (content.player_first_chapter_done)
        {
            userData_.SetPlayerDoneCondition(MenuProperty.PlayerDone.Chapter_1_1);
        }
        else if (content.player_prologue_done)
        {
            userData_.SetPlayerDoneCondition(MenuProperty.PlayerDone.Prologue);
        }
        else if (content.player_turtorial_gacha_done)
        {
            userData_.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialGacha);
        }
        else if (content.player_tutorial_quest_done)
        {
            userData_.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialQuest);
        }

        userData_.Player.Read(content);
        userData_.WarTicketList.Init(content.player_war_ticket);
        
        userData_.MapItemList.Init(content.map_item);
        userData_.EventPointList.Init(content.event_point);
        userData_.LotteryCardList.Init(content.player_lottery_card);

        // Equipment is filled before the yaorozu list because YaorozuList.Init receives
        // EquipmentList to resolve each character's two equipment ids.
        userData_.EquipmentList.Init(content.equipment);

        // Likability is loaded before characters; UserYaorozuDataTable.Create reads each new
        // character's likability from its possessions' likability table as it builds it.
        userData_.YaorozuLikabilityList.InitLikability(content.yaorozu_likability);
        userData_.YaorozuList.Init(content.yaorozu, userData_.EquipmentList);

        userData_.AssistCharacterList.Init(content.assist_character);

        userData_.MaterialList.Init(content.material);

        userData_.PresentItemList.Init(content.communication_present_items);

        // Party and slot ids from the server are 1-based. An unknown yaorozu id gives a null v,
        // which empties the slot and is not marked in battle.
        foreach (var party in content.yaorozu_party.SelfOrEmpty())
        {
            var index = party.party_id - 1;
            var role = userData_.PartyList[index];
            role.UniqueId = party.party_id;

            var slot = party.yaorozu_num - 1;
            var v = userData_.YaorozuList.GetItemOrDefault(party.yaorozu_id);
            role.Set(v, slot);
            // Any is_battle other than CommonValue.FALSE_INT counts as in battle; the v check
            // keeps an unknown id from dereferencing null.
            if (party.is_battle != CommonValue.FALSE_INT && v != null) { v.InSally = true; };
        }
        
        // Assist entries go to the party they name: yaorozu_party_id 2 with assist_character_index
        // 1 lands in PartyList[1], slot 0. An unknown master id yields null and empties that slot.
        foreach (var party in content.assist_character_party.SelfOrEmpty())
        {
            var index = party.yaorozu_party_id - 1;
            var role = userData_.PartyList[index];
            var slot = party.assist_character_index - 1;
            var v = userData_.AssistCharacterList.GetItemOrDefault(party.assist_character_master_id);
            role.Set(v, slot);
        }

        GraceMatchingBundle.ApplyServerData(content.yaorozu_grace_matching_ids);

        userData_.InitGlobalVariable(content.player_parameter);

		if (content.login_bonus != null)
		{
			userData_.LoginBonus.Read(content.login_bonus);
		}

        // Cleared first so calling SetUp again replaces the id list instead of appending to it.
        userData_.MessageBoxIdList.Clear();
        if (content.message_list != null) { userData_.MessageBoxIdList.AddRange(content.message_list); }

        userData_.SetBoughtBegginerPack(content.is_beginner_set_purchased);
    }

    /// <summary>
    /// Only ever sets Favorite to true; it never clears a flag.
    /// </summary>
    public void SetUpLocal()
    {
        foreach (var yaorozuId in Singleton<LocalSaveData.Body>.Instance.favoriteYaorozuIds_)
        {
            var yaorozu = userData_.YaorozuList.GetItemOrDefault(yaorozuId);
            if (yaorozu != null) { yaorozu.Favorite = true; }
        }

        foreach (var equipId in Singleton<LocalSaveData.Body>.Instance.favoriteEquipmentUIds_)
        {
            var equip = userData_.EquipmentList.GetItemOrDefault(equipId);
            if (equip != null) { equip.Favorite = true; }
        }
    }

    /// <summary>
    /// Rebuilds both favorite lists from the current flags, keying characters by master id and
    /// equipment by unique id, the same keys SetUpLocal looks them up by, then persists the local
    /// save.
    /// </summary>
    public void SaveLocalData() 
    {
        Singleton<LocalSaveData.Body>.Instance.favoriteYaorozuIds_.Clear();
        foreach (var elem in userData_.YaorozuList.Values.Where(v => v.Favorite))
        {
            Singleton<LocalSaveData.Body>.Instance.favoriteYaorozuIds_.Add(elem.Data.MasterId);
        }

        Singleton<LocalSaveData.Body>.Instance.favoriteEquipmentUIds_.Clear();
        foreach (var elem in userData_.EquipmentList.Values.Where(v => v.Favorite))
        {
            Singleton<LocalSaveData.Body>.Instance.favoriteEquipmentUIds_.Add(elem.Data.UniqueId);
        }

        Singleton<LocalSaveData.Body>.Instance.Save();
    }

    public static void InitLocalData()
    {
        Singleton<LoadUserData>.Instance.InitImpl();
    }

    /// <summary>
    /// Replaces the whole UserData rather than clearing it, so code still holding the old instance
    /// keeps the old values; then deletes all local save files.
    /// </summary>
    void InitImpl()
    {
        userData_ = new UserData();
        isLoadComplete_ = false;

        SaveLoadUtility.DeleteByLocalAll();
    }

}
