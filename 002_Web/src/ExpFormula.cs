/*
 * Computes the experience each surviving party member gains from a battle or a quest clear. For
 * each member it reports the gain, the new total, the bonus multipliers and the experience still
 * needed to rank up. Each path first builds a base amount: from enemy levels for a battle, or from
 * the quest reward, cleared missions and difficulty for a quest. It then multiplies by a capped
 * win-streak or purification factor and by an ability factor, and rounds up. The ability factor
 * adds party-wide and personal experience-up percentages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Web;
using static Web.Reward;


/// <summary>
/// 経験値関連の計算のためのクラス
/// </summary>
public static class ExpFormula
{
    /// <summary>
    /// 戦闘の経験値計算
    /// </summary>
    /// <returns>取得経験値情報</returns>
    public static List<Exp> CalcBattle(IEnumerable<BattleYaorozuData> aliveYaorozu, IEnumerable<AragamiMasterData> aragami, int winNum)
    {
        var baseExp = CalcBattle(aragami);
        var winCoef = WinNumCoef(winNum);
        // The party percent is summed once over all survivors and added to every member's own
        // SelfExpUp percent, so everyone receives the party-wide bonus.
        var partyAbilityPercent = PartyExpPercent    (aliveYaorozu.Select(y => y.YaorozuData));
        var expTable = ExpTableMasterDataBundle.Load();
        return aliveYaorozu
            .Select(y =>
            {
                var abilityCoef = AbilityCoef(SelfExpPercent(y.YaorozuData) + partyAbilityPercent);
                // Example: base 20, three wins (1.3) and 10% ability (1.1) give 20 × 1.3 × 1.1 =
                // 28.6, which rounds up to 29.
                var exp         = Mathf.CeilToInt(baseExp * winCoef * abilityCoef);
                var totalExp    = y.YaorozuData.Exp + exp;
                var nextLv      = expTable.ExpToLv(totalExp);
                // The table row for level n sits at index n - 1. exp_to_rankup is that row's sum_
                // plus need_ minus the new total.
                var nextLvExp   = expTable.values_[nextLv - 1];
                return new Exp
                {
                    got_exp       = exp,
                    yaorozu_id    = y.MasterData.id_,
                    bonus_detail  = new[]{
                        new ExpBonusDetail{bonus_name = Web.ExpBonusType.Ability     .ToString(), bonus_value = abilityCoef},
                        new ExpBonusDetail{bonus_name = Web.ExpBonusType.MultiVictory.ToString(), bonus_value = winCoef}},
                    current_total_exp = totalExp,
                    exp_to_rankup     = nextLvExp.sum_ + nextLvExp.need_ - totalExp,
                }
                ;
            })
            .ToList();// 結果を実体化させる
    }

    /// <summary>
    /// 戦闘の基礎経験値
    /// </summary>
    public static int CalcBattle(IEnumerable<AragamiMasterData> aragami)
    {
        // Null entries are skipped and an empty sequence yields 0.
        return aragami.Where(s => s != null).Sum(a => CalcAragami(a.level_, a.expCoef_));
    }
    /// <summary>
    /// クエストの経験値計算
    /// </summary>
    public static List<Exp> CalcQuest(IEnumerable<QuestCharacterData> aliveYaorozu, QuestMasterData quest, IEnumerable<MissionMasterData> clearMissions, int purifyPoint, MenuQuestSelect.Difficulty diffId)
    {
        var baseExp     = quest.rewardExp_ + CalcMission(clearMissions);
        // Each difficulty step compounds by 10%: a base of 100 with 2 steps becomes 121 after
        // rounding up.
        var diffCoef    = Mathf.Pow(1.1f, quest.GetDifferentLevel(diffId));
        baseExp         = Mathf.CeilToInt(baseExp * diffCoef);
        var purifyCoef  = PurifyCoef             (purifyPoint);
        var partyAbilityPercent = PartyExpPercent    (aliveYaorozu.Select(y => y.CharaData));
        var expTable    = ExpTableMasterDataBundle.Load();
        return aliveYaorozu
            .Select(y =>
            {
                var abilityCoef = AbilityCoef(partyAbilityPercent + SelfExpPercent(y.CharaData));
                // Unlike the battle path, the quest path rounds up twice: once after the
                // difficulty factor and again here.
                var exp = Mathf.CeilToInt(baseExp * purifyCoef * abilityCoef);
                var totalExp    = y.CharaData.Exp + exp;
                var nextLv      = expTable.ExpToLv(totalExp);
                var nextLvExp   = expTable.values_[nextLv - 1];
                return new Exp
                {
                    got_exp       = exp,
                    yaorozu_id    = y.CharaData.MasterId,
                    bonus_detail  = new[]{
                        new ExpBonusDetail{bonus_name = Web.ExpBonusType.Ability    .ToString(), bonus_value = abilityCoef},
                        new ExpBonusDetail{bonus_name = Web.ExpBonusType.PurifyPoint.ToString(), bonus_value = purifyCoef}},
                    current_total_exp = totalExp,
                    exp_to_rankup     = nextLvExp.sum_ + nextLvExp.need_ - totalExp,
                }
                ;
            })
            .ToList();// 結果を実体化させる
    }

    /// <summary>
    /// segment 基本経験値計算メソッド群
    /// </summary>
    /// <summary>
    /// クエストの基礎経験値
    /// </summary>
    public static int CalcMission(IEnumerable<MissionMasterData> clearMissions)
    {
        return clearMissions.Sum(m => m.RewardExp);
    }
    /// </segment>

    /// <summary>
    /// segment 追加経験値計算メソッド群
    /// </summary>
    /// <summary>
    /// パーティの経験値増加割合計算
    /// </summary>
    private static int PartyExpPercent(IEnumerable<YaorozuData> yaorozu)
    {
        // Sums EffectValue over every EntireExpUp ability of all the given members; AbilityCoef
        // treats these values as percentages.
        return yaorozu
            .SelectMany(y => y.AllMapAbilityList
                            .Where(m => m.EffectType == AbilityProperty.MapAbilityType.EntireExpUp)
            )
            .Sum(x => x.EffectValue);
    }
    /// <summary>
    /// 個別の経験値増加割合計算
    /// </summary>
    private static int SelfExpPercent(YaorozuData yaorozu)
    {
        return yaorozu.AllMapAbilityList
                    .Where(m => m.EffectType == AbilityProperty.MapAbilityType.SelfExpUp)
                    .Sum(x => x.EffectValue);
    }
    /// </segment>


    /// <summary>
    /// segment 増加割合計算メソッド毎に用意した計算メソッド群
    /// </summary>
    /// <summary>
    /// アラガミの基礎経験値計算ロジック
    /// </summary>
    private static int CalcAragami(int aragamiLevel, float aragamiExpCoef)
    {
        // Example: level 3 with coefficient 1.0 gives 5 × 1.21 = 6.05, which floors to 6.
        return Mathf.FloorToInt(5 * Mathf.Pow(1.1f, aragamiLevel - 1) * aragamiExpCoef);
    }
    /// <summary>
    /// 連勝による経験値増加割合計算ロジック
    /// </summary>
    private static float WinNumCoef(int winNum)
    {
        // Adds 10% per win, capped at double: 3 wins give 1.3, and 10 or more wins give 2.0.
        return Mathf.Min(2.0f, 1 + (winNum * 0.1f));
    }
    /// <summary>
    /// 浄化力による経験値増加割合計算ロジック
    /// </summary>
    private static float PurifyCoef(int purifyPoint)
    {
        // Adds 1% per purification point, capped at 2: 50 points give 1.5, and 100 or more give
        // 2.0.
        return Mathf.Min(2, 1 + (purifyPoint / 100.0f));
    }
    /// <summary>
    /// 特性による経験値増加割合計算ロジック
    /// </summary>
    private static float AbilityCoef(int totalPercent)
    {
        // Turns a percent into a multiplier: 25 gives 1.25 and 0 gives 1.0.
        return (100 + totalPercent) / 100.0f;
    }
    /// </segment>
}
