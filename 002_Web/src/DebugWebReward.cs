/*
 * Builds reward data locally instead of through a web call: likability gains with their grace
 * bonus, the add-likability response, and items added through ADD_REWARD_ITEM. Every method
 * carries Conditional("FALSE"), so a call to it is kept only where the FALSE symbol is defined.
 * Results go back through ref parameters because such methods must return void. All methods except
 * ADD_REWARD_ITEM return at once when DebugWeb.ASSERT_WEB_CONNECT_ENABLE is set, leaving the ref
 * argument as it was passed. User state is read from LoadUserData.User and the master loaders, and
 * this code writes none of it.
 */
using System;
using System.Linq;
using Web;

[DEBUG(m_ShowDebugLog = false)]
public static class DebugWebReward
{
    #region API
    /// <summary>
    /// 絆の付与処理
    /// </summary>
    [System.Diagnostics.Conditional("FALSE")]
    public static void CALC_LIKABILITY(int yaorozuId, int gotLikability, ref Reward.Likability ret)
    {
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;

        var masterData = YaorozuMasterData.Load(yaorozuId);
        // With no master record for yaorozuId, ret keeps whatever the caller passed in.
        if (masterData == null)
        {
            return;
        }

        // From here ret is replaced wholesale, so earlier contents are discarded; bonus_item keeps
        // its default unless a bonus is earned below.
        ret = new Reward.Likability
        {
            yaorozu_master_id = yaorozuId,
            got_likability = gotLikability
        };

        var before = LoadUserData.User.YaorozuLikabilityList.GetLikability(yaorozuId);
        // A grace level is the number of completed multiples of GraceThreshold. The division runs
        // before the float cast, so with integer operands it is already truncated: before 150 with
        // threshold 100 gives 1.
        var beforeGrace = UnityEngine.Mathf.FloorToInt((float)(before / masterData.GraceThreshold));
        var afterGrace  = UnityEngine.Mathf.FloorToInt((float)((before + ret.got_likability) / masterData.GraceThreshold));

        // 好感度報酬はマスターの指定した値が報酬の上限
        // サーバーはすぐ判定してしまっているのでここで補正
        // 初回ボーナスの補正も込
        var reduce = afterGrace - beforeGrace - UnityEngine.Mathf.Max(0, 1 - beforeGrace);

        // ボーナス報酬が出るならボーナス報酬を入れる
        if (reduce > 0)
        {
            // reduce counts the grace levels this gain crosses, minus one when the first level is
            // crossed from zero. With threshold 100: 50 plus 230 goes from level 0 to 2, giving
            // 2-0-1 = 1. 150 plus 100 goes from 1 to 2, giving 2-1-0 = 1. 0 plus 50 stays at 0,
            // giving -1, so there is no bonus.
            ret.bonus_item = new[]{new ItemInfo() {
                // The single bonus entry scales with reduce: convertItemNum_ 5 and reduce 2 give
                // item_num 10.
                item_id = masterData.convertItemId_,
                item_type = masterData.convertItemType_.ToString(),
                item_num = masterData.convertItemNum_ * reduce
            }};
        }

        // 初回だったら
        ret.is_new_grace = (beforeGrace == 0 && afterGrace > 0);
    }

    [System.Diagnostics.Conditional("FALSE")]
    public static void GET_LIKABILITY(AragamiMasterData aragami, bool hasYaorozu, ref Reward.Likability ret, int addLike = 0)
    {
        // There is only the connection check; ret comes back exactly as passed on both paths.
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;
    }

    [System.Diagnostics.Conditional("FALSE")]
    public static void GET_BATTLE_REWARDS(System.Collections.Generic.List<BattleYaorozuData> AllyDatas, int[] activePartyMember, EnemyGroupInfo[] dropedEnemyGroupInfo, ref Reward rewards)
    {
        // As above, rewards is returned to the caller unchanged on both paths.
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;
    }

    [System.Diagnostics.Conditional("FALSE")]
    public static void GET_ADD_LIKABILITY_REWARDS(
        RequestQuestAddLikability request,
        ref ResponseQuestAddLikability response
    ) {
        if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) return;

        // The request is never read; the response is rebuilt with rewards holding one likability
        // entry left at its defaults.
        response = new ResponseQuestAddLikability();

        var like = new Reward.Likability();

        response.rewards = new Reward
        {
            likabilities = new System.Collections.Generic.List<Reward.Likability>{ like}
        };
    }

    /// <summary>
    /// WEBAPIを叩かない報酬付与時
    /// </summary>
    [System.Diagnostics.Conditional("FALSE")]
    public static void ADD_REWARD_ITEM(ItemType type, int id, int num, Reward.How how, ref Reward rewards)
    {
        // Stored as the enum member's name, the same string on every entry this call adds.
        var how_string = how.ToString();
        // rewards and the list that matches type must already exist; this method only appends.
        switch (type)
        {
            case ItemType.Equip:	
                // New equipment ids continue past the highest UniqueId the user holds: a maximum
                // of 41 with num 3 gives ids 42, 43 and 44. A num of zero or less adds nothing.
                var uniqueId = LoadUserData.User.EquipmentList.Values.MaxOrDefault(x => x.Data.UniqueId) + 1;
                for (var i = 0; i < num; ++i)
                {
                    rewards.equipments.Add(new Reward.Equipment() {
                        equipment_master_id = id,
                        id                  = uniqueId + i,
                        how                 = how_string
                    });
                }

                break;
            // Materials, war tickets and lottery cards each become one entry carrying the whole
            // num.
            case ItemType.Material:		
                rewards.materials.Add(new Reward.Material() {
                    item_id     = id,
                    item_num    = num,
                    how         = how_string
                });

                break;
            case ItemType.MapItem:	
                var map_item = new Reward.MapItem() {
                    item_id     = id,
                    item_num    = num,
                    how         = how_string
                };

                var mapItem = MapItemMasterData.Load(id);
                // The master record's Type picks the list: base map items go to map_items, all
                // others to quest_items, and the entry is identical either way.
                if (MapItemProperty.IsBaseMapItem(mapItem.Type))
                {
                    rewards.map_items.Add(map_item);
                }
                else
                {
                    rewards.quest_items.Add(map_item);
                }

                break;
            case ItemType.WarTicket:	
                rewards.war_tickets.Add(new Reward.WarTicket() {
                    item_id     = id,
                    item_num    = num,
                    how         = how_string
                });

                break;
            case ItemType.LotteryCard:	
                rewards.lottery_cards.Add(new Reward.Lotterycard() {
                    item_id     = id,
                    item_num    = num,
                    how         = how_string
                });

                break;
            // Any other ItemType is ignored and rewards is left unchanged.
            default: break;
        }
    }
    #endregion
}
