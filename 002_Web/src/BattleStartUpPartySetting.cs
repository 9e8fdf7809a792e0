/*
 * Fills a row of party slot components found under the scroll view's character layout and exposes
 * their current characters as PartyList. A party can come from saved start-up data, from a
 * tutorial bundle or directly through SetParty. In each case the last slot gets a fixed character
 * built from quest master data 1 at Normal difficulty, and the other slots take party members by
 * position.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleStartUpPartySetting : SingletonBehaviour<BattleStartUpPartySetting>
{
    private List<BattleStartUpCharaSetting> CharaSettings
    {
        get;
        set;
    }

    public List<BattleYaorozuData> PartyList
    {
        get
        {
            // Built on each read, so adding or removing items in the returned list does not change
            // the slots.
            return CharaSettings.Select(x => x.BattleYaorozu).ToList();
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        var o = transform.Find(@"Scroll View/PartySettingViewport/PartySettingLayout/CharaLayout");
        // Slots are collected once, in child order, and the component is added to any child that
        // lacks it; that order decides which party member each slot gets.
        CharaSettings = o.GetChildren().Select(child => child.gameObject.GetOrAddComponent<BattleStartUpCharaSetting>())
                                   .ToList();
    }

    public void Init(List<BattleStartUpCharaData> list)
    {
        SetParty(GetPartyList(list));
    }

    public void SetParty(IEnumerable<BattleYaorozuData> party)
    {
        MenuSpecifiedYaorozuData exclusiveYaorozuData = new MenuSpecifiedYaorozuData(QuestMasterData.Load(1), MenuQuestSelect.Difficulty.Normal);
        var exclusiveBattleYaorozuData = BattleStartUpCharaSetting.GetCharaData(exclusiveYaorozuData.CharacterData.Data.MasterId,
                                                                                exclusiveYaorozuData.CharacterData.Data.Level,
                                                                                exclusiveYaorozuData.CharacterData.Data.EnhancedRank,
                                                                                exclusiveYaorozuData.CharacterData.Data.EquipmentStatus.Where(x => x != null).Select(x => x.MasterId).ToList(),
                                                                                false);
        // Example with four slots: slots 0 to 2 take members 0 to 2 and slot 3 takes the fixed
        // character. With a two-member party, slot 2 gets null from ElementAtOrDefault, and a
        // fourth member would never be shown.
        foreach (var index in Enumerable.Range(0, CharaSettings.Count))
        {
            if (index < CharaSettings.Count - 1)
            {
                CharaSettings[index].Setup(party.ElementAtOrDefault(index));
            }
            else
            {
                CharaSettings[index].Setup(exclusiveBattleYaorozuData);
            }
        }
    }

    public void SetTutorialParty()
    {
        // Tutorial characters use level 1 and rank 1 with the two equipment ids from each bundle
        // entry.
        SetParty(
           BeginnerYaorozuDischargeMasterDataBundle.Load().values_.Select(t =>
               BattleStartUpCharaSetting.GetCharaData(
                   t.yaorozuId_,
                   1,
                   1,
                   new[] { t.equipment1_, t.equipmetn2_ }.AsEnumerable().ToList(),
                   false
               )
           )
       );
    }

    public static List<BattleYaorozuData> GetPartyList(List<BattleStartUpCharaData> list)
    {
        List<BattleYaorozuData> party = new List<BattleYaorozuData>();
        foreach (BattleStartUpCharaData setting in list.SelfOrEmpty())
        {
            var data = BattleStartUpCharaSetting.GetCharaData(setting.charaid_, setting.charaLevel_, setting.enhanceRank_, setting.equipIdList_, false);
            // Null results are still added so each entry keeps its position. Restored HP is at
            // least 1, so a saved 0 becomes 1, while SP is copied unchanged.
            if (data != null)
            {
                data.Status.Hp = UnityEngine.Mathf.Max(1, setting.currentHp_);
                data.Status.Sp = setting.currentSp_;
            }
            party.Add(data);
        }

        return party;
    }

    /// <summary>
    /// 全部回復
    /// </summary>
    public void OnAllRecover()
    {
        // 所持キャラ
        foreach (var chara in CharaSettings)
        {
            chara.Recover();
        }
    }
}
