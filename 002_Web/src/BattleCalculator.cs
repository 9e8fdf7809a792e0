/*
 * Computes battle numbers: HP damage from strength, fixed and percentage damage, SP damage, HP and
 * SP healing, command success rolls and combo correction. Each public method gathers modifiers
 * from the attacker and defender (abnormal states, abilities, grace matching, element matchup),
 * then passes them to a private formula that works only on numbers. HP damage and healing bundle
 * each side's stats into a DamageCoef. The per-hit results are divided by the command's hit count
 * and truncated to an int with a floor of zero.
 */
using UnityEngine;

/// <summary>
/// バトルの計算
/// </summary>
public static partial class BattleCalculator
{
    /// <summary>
    /// ダメージ計算に使われる係数
    /// </summary>
    private struct DamageCoef
    {
        /// <summary>
        /// 力
        /// </summary>
        public readonly int strength_;

        /// <summary>
        /// アビリティ補正値
        /// </summary>
        public readonly float abilityCorrection_;

        /// <summary>
        /// 異常補正値
        /// </summary>
        public readonly float abnormalCorrection_;

        /// <summary>
        /// 恩寵補正値
        /// </summary>
        public readonly float graceCurrection_;

        /// <summary>
        /// 防御力
        /// </summary>
        public readonly float armor_;

        /// <summary>
        /// 係数を初期化します.
        /// </summary>
        public DamageCoef(ACharacterData status, float abilityCorrection, float buffCorrection, float graceCorrection, float strengthRate = 0f)
        {
            // Strength is scaled by one plus the rate and rounded; for example, strength 100 with
            // rate 0.2 gives 120.
            strength_ = Mathf.RoundToInt(status.N(1, s => s.Strength) * (1f + strengthRate));
            armor_ = status.N(0, s => s.Armor);

            abilityCorrection_ = abilityCorrection;
            // The buff correction is stored as the abnormal correction, which the formulas add to
            // the ability correction.
            abnormalCorrection_ = buffCorrection;
            graceCurrection_ = graceCorrection;
        }
    }

    #region 属性一致補正値

    /// <summary>
    /// 攻撃属性に対する防御属性の属性一致補正値を求める.
    /// </summary>
    public static float ElementCoef(Element attacker, Element defender)
    {
        // The strong matchup is checked first, so it wins if an element were both stronger and
        // weaker; a neutral pair gives 1.0.
        if (attacker.IsStronger(defender)) {
            return BattleParameter.Param.StrongElementCoef;
        }

        if (attacker.IsWeaker(defender)) {
            return BattleParameter.Param.WeakElementCoef;
        }

        return 1.0f;
    }

    #endregion

    #region ダメージ

    /// <summary>
    /// 指定されたコマンドを実行した際のダメージ量を求める.
    /// isCritical: a killer ability or a weak point was hit; avoidable: the command's element is
    /// strong against the defender.
    /// </summary>
    public static int CalculateHpDamage(BattleCharacterData attacker, BattleCharacterData defender, CommandData command, BattleCommandOption option,
                                        out bool avoidable, out bool isCritical, out float fontScaleCoef)
    {
        // 被ダメ補正（弱点判定を含む）
        var weakHit = false;
        // This must run before the killer check below, because it sets weakHit and the attacker's
        // killer magnification takes that flag as input.
        var dAbnormal = defender == null ? 0f : defender.AbnormalControl.CalcGetDamageMagnification(command, out weakHit);
        var dAbility = defender.N(0f, d => d.AbilityController.CalcGetDamageMagnification(command));

        // 与ダメ補正（キラー）
        var killerHit = false;
        // Killer magnification is looked up only when both sides exist; otherwise it is 0 and
        // killerHit stays false.
        var aAbility = attacker == null || defender == null ? 0f : attacker.AbilityController.CalcPutDamageMagnification(defender, weakHit, out killerHit);
        var aAbnormal = attacker.N(0f, a => a.AbnormalControl.CalcPutDamageMagnification(command));

        // Only the attacker side gets a strength rate (from the ChangeStrength ability) and uses
        // grace DamageUpRate.
        var aCoef = new DamageCoef(attacker.N(a => a.CharaData), aAbility, aAbnormal, attacker.N(0f, a => a.GraceMatching.DamageUpRate), attacker.N(0f, a => a.AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.ChangeStrength)));
        // The defender side uses grace DamageDownRate and no strength rate; its armor is what the
        // formula subtracts.
        var dCoef = new DamageCoef(defender.N(d => d.CharaData), dAbility, dAbnormal, defender.N(0f, d => d.GraceMatching.DamageDownRate));
        var elemCoef = defender.N(1f, d => ElementCoef(command.Element, d.Element));

        // Avoidable is true only when the element factor is above 1.
        avoidable = elemCoef > 1f;
        isCritical = killerHit || weakHit;

        // The command Amount serves as the skill multiplier in percent, and the combo,
        // first-action and area corrections come from the option.
        return CalculateHpDamage(aCoef, dCoef, command.Amount, command.HitNum, elemCoef,
                                 option.comboCorrection_, option.firstActionCorrection_, option.areaCorrection_, out fontScaleCoef);
    }

    /// <summary>
    /// 回復量計算の係数を求める（与回復は使用者、被回復は対象の異常補正）
    /// </summary>
    private static void CalculateHealCoef(BattleCharacterData attacker, BattleCharacterData defender, out DamageCoef aCoef, out DamageCoef dCoef)
    {
        // These calls run before PutCureMagnification and GetCureMagnification are read below;
        // their return values are not used.
        attacker.N(a => a.AbnormalControl.CalcCureMagnification());
        defender.N(d => d.AbnormalControl.CalcCureMagnification());

        // For healing, the user's ability correction is the ChangeHealPower rate, its abnormal
        // correction is the put-cure magnification, and grace is 0.
        aCoef = new DamageCoef(attacker.N(a => a.CharaData), attacker.N(0f, a => a.AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.ChangeHealPower)), attacker.N(0f, a => a.AbnormalControl.PutCureMagnification), 0f);
        // The target adds only its receive-cure magnification; its ability correction and grace
        // are 0.
        dCoef = new DamageCoef(defender.N(d => d.CharaData), 0f, defender.N(0f, d => d.AbnormalControl.GetCureMagnification), 0f);
    }

    /// <summary>
    /// 指定されたコマンドを実行した際のダメージ量を求める.
    /// </summary>
    public static int CalculateFixedDamage(BattleCharacterData attacker, BattleCharacterData defender, CommandData command)
    {
        // 属性による修正値を求める
        var elemCoef = defender.N(1f, d => ElementCoef(command.Element, d.Element));

        // ダメージ固定値被ダメ補正
        var dAbility = defender.N(0f, d => d.AbilityController.CalcGetFixRateDamageMagnification(command));

        // Fixed damage ignores strength, armor and grace; only hit count, element and the
        // defender's fixed or rate ability modifier apply.
        return CalculateHpDamageFixed(
            command.Amount,
            command.HitNum,
            elemCoef,
            dAbility);
    }

    /// <summary>
    /// 指定されたコマンドを実行した際のダメージ量を求める
    /// </summary>
    public static int CalculateRateDamage(BattleCharacterData attacker, BattleCharacterData defender, CommandData command)
    {
        // 属性による修正値を求める
        var elemCoef = defender.N(1f, d => ElementCoef(command.Element, d.Element));

        // ダメージ固定値被ダメ補正
        var dAbility = defender.N(0f, d => d.AbilityController.CalcGetFixRateDamageMagnification(command));

        // The base is the defender's current Hp, so the same command hits harder on a healthier
        // target.
        return CalculateHpDamageRate(
            defender.N(d => d.Hp),
            command.Amount,
            command.HitNum,
            elemCoef,
            dAbility);
    }

    /// <summary>
    /// 指定されたコマンドを実行した際のダメージ量（SP）
    /// </summary>
    public static int CalculateDamageSp(BattleCharacterData attacker, BattleCharacterData defender, CommandData command)
    {
        // ダメージ固定値被ダメ補正
        var dAbility = defender.N(0f, d => d.AbilityController.CalcGetSpDamageMagnification(command));

        // SP damage uses no element factor, only the hit count and the defender's SP-damage
        // ability modifier.
        return CalculateSpDamage(
            command.Amount,
            command.HitNum,
            dAbility);
    }

    /// <summary>
    /// 指定されたコマンドを実行した際の回復量を求める
    /// </summary>
    public static int CalculateHeal(BattleCharacterData attacker, BattleCharacterData defender, CommandData command, BattleCommandOption option)
    {
        DamageCoef a, d;
        CalculateHealCoef(attacker, defender, out a, out d);

        // The base is the defender's CharaData.Hp; for example, Amount 30, Hp 1000 and 2 hits give
        // 150 per hit before modifiers.
        var amount = CalculateHpHeal(a, d, command.Amount, defender.CharaData.Hp, command.HitNum, 
                             option.comboCorrection_, option.firstActionCorrection_, option.areaCorrection_);

        return amount;
    }

    /// <summary>
    /// 指定されたコマンドを実行した際の依存回復量を求める
    /// </summary>
    public static int CalculateHealRely(BattleCharacterData attacker, BattleCharacterData defender, CommandData command, BattleCommandOption option)
    {
        DamageCoef a, d;
        CalculateHealCoef(attacker, defender, out a, out d);

        // The base is the attacker's PreviousHitInfoAmount (0 without an attacker), and combo
        // correction is fixed at 1.
        var amount = CalculateHpHeal(a, d, command.Amount, attacker.N(0, at => at.PreviousHitInfoAmount), command.HitNum,
                             1f, option.firstActionCorrection_, option.areaCorrection_);

        return amount;
    }

    /// <summary>
    /// 指定されたコマンドを実行した際のSP回復量を求める
    /// </summary>
    public static int CalculateHealSp(CommandData command)
    {
        // Needs only the command; neither side changes SP healing.
        return CalculateSpHeal(command.Amount, command.HitNum);
    }

    /// <summary>
    /// ダメージを求める
    /// </summary>
    private static int CalculateHpDamage(DamageCoef aCoef, DamageCoef dCoef, float skillCoef, int maxHitNum, float elementalCoef,
                                         float comboCorrection, float firstActionCorrection, float areaCorrection,
                                         out float damageFontScaleCoef)
    {
        // ダメージ計算
        // ダメージ = 力 ＾ 1.5 / 50 * スキル倍率 / 100 / 命中回数 * 属性補正値
        //　　　　※ ＾は累乗
        var damageFixedMagnification = Mathf.Pow(aCoef.strength_, 1.5f) / 50.0f * skillCoef / 100f / maxHitNum * elementalCoef;

        // アビリティ補正値
        var dmgAbilityCoef = 1.0f + aCoef.abilityCorrection_ + aCoef.abnormalCorrection_;
        // The defender's correction is added to 1 and multiplied in, so a positive value raises
        // the damage it takes.
        var vitAbilityCoef = 1.0f + dCoef.abilityCorrection_ + dCoef.abnormalCorrection_;

        // コンボ、初手、エリア補正値
        var comboAndFirstAction = comboCorrection * firstActionCorrection * areaCorrection;

        // 与ダメ恩寵補正
        var graceCorrectionCoef = 1.0f + aCoef.graceCurrection_;
        // 被ダメ恩寵補正
        var dGraceCorrectionCoef = Mathf.Max(0f, 1.0f - dCoef.graceCurrection_);

        // Worked example: strength 100 gives 100^1.5 = 1000, then /50 = 20, times skill 150 /100 =
        // 30, over 2 hits = 15, times element 1.2 = 18; every correction at neutral keeps 18.
        var result = damageFixedMagnification * dmgAbilityCoef * vitAbilityCoef * comboAndFirstAction * graceCorrectionCoef * dGraceCorrectionCoef;
        // This divides out the strength term, leaving skill/100 × element × all corrections (1.8
        // in the example above); armor is subtracted later, so it does not affect this value.
        damageFontScaleCoef = result / Mathf.Pow(aCoef.strength_, 1.5f) * 50f * maxHitNum;

        // 防御力
        var p = dCoef.armor_;

        // 切り捨てる
        if ((int)result <= 0) {
            return 0;
        }
        else {
            // A positive result after truncation deals at least 1 even when armor exceeds it; for
            // example, result 18 against armor 25 gives 1.
            return (int)Mathf.Max(1.0f, result - p);
        }
    }
    private static int CalculateHpDamageFixed(int amount, int maxHitNum, float elemCoef, float dAbility)
    {
        // 固定ダメージ計算
        // ダメージ = 表示ダメージ / 命中回数 * 属性補正値
        var fixAmount = 1.0f * amount / maxHitNum * elemCoef * (1.0f + dAbility);
        // Example: amount 100, 4 hits, element 1.0 and modifier 0.5 give 37.5, truncated to 37; a
        // negative value clamps to 0.
        return (int)Mathf.Max(0.0f, fixAmount);
    }

    /// <summary>
    /// 割合ダメージ計算
    /// </summary>
    private static int CalculateHpDamageRate(int dCurrentHp, int amount, int maxHitNum, float elemCoef, float dAbility)
    {
        // ダメージ = (現在HP * 表示ダメージ / 命中回数 * 属性補正値)％
        var fixAmount = dCurrentHp * amount * 0.01f / maxHitNum * elemCoef * (1.0f + dAbility);
        // Example: current Hp 800, amount 25, 2 hits and neutral modifiers give 800 × 25 × 0.01 /
        // 2 = 100.
        return (int)Mathf.Max(0.0f, fixAmount);
    }

    /// <summary>
    /// SPダメージ計算
    /// </summary>
    private static int CalculateSpDamage(int amount, int maxHitNum, float dAbility)
    {
        // 固定ダメージ計算
        // ダメージ = 表示ダメージ / 命中回数
        var fixAmount = 1.0f * amount / maxHitNum * (1.0f + dAbility);
        // A modifier of -1 or lower drives the value to 0 or below, which clamps to 0.
        return (int)Mathf.Max(0.0f, fixAmount);
    }
    #endregion

    #region 回復

    /// <summary>
    /// HP回復を求める
    /// </summary>
    private static int CalculateHpHeal(DamageCoef aCoef, DamageCoef dCoef, int amount, int amountCoef, int maxHitNum,
                                       float comboCorrection, float firstActionCorrection, float areaCorrection)
    {
        // 回復計算
        // ＨＰ回復 = 回復量 * 基準値 / 100 / 命中回数
        var fixAmount = amount * amountCoef * 0.01f / maxHitNum;

        // アビリティ補正値
        var dmgAbilityCoef = 1.0f + aCoef.abilityCorrection_ + aCoef.abnormalCorrection_;
        // Like damage, both sides' corrections are added to 1 and multiplied, and grace plays no
        // part in healing.
        var vitAbilityCoef = 1.0f + dCoef.abilityCorrection_ + dCoef.abnormalCorrection_;
        // コンボ、初手、エリア補正値
        var comboAndFirstAction = comboCorrection * firstActionCorrection * areaCorrection;

        var result = fixAmount * dmgAbilityCoef * vitAbilityCoef * comboAndFirstAction;
        // Truncated toward zero with a floor of 0, so heavy negative corrections cannot turn
        // healing into damage.
        return (int)Mathf.Max(0f, result);
    }

    /// <summary>
    /// SP回復を求める
    /// </summary>
    public static int CalculateSpHeal(int amount, int maxHitNum)
    {
        // 回復計算
        // SP回復 = 回復量 / 命中回数
        var fixAmount = 1.0f * amount / maxHitNum;
        // Multiplying by 1.0f makes the division floating point; for example, 10 over 3 hits gives
        // 3.33, truncated to 3.
        return (int)Mathf.Max(0.0f, fixAmount);
    }

    #endregion

    #region コマンド成功判定

    /// <summary>
    /// コマンド成功確率を求める
    /// </summary>
    private static float CalcSuccessPercent(float skillSuccesPercent, float aAbnormalCoef, float aAbilityCoef, float dAbnormalCoef, float dAbilityCoef)
    {
        // Every factor multiplies in, so any single factor of 0 makes the command always fail.
        return skillSuccesPercent * aAbnormalCoef * aAbilityCoef * dAbnormalCoef * dAbilityCoef;
    }

    /// <summary>
    /// コマンドを成功させるかを求める
    /// </summary>
    public static bool CalcCommandSuccess(BattleCharacterData attacker, BattleCharacterData defender, CommandData command)
    {
        // 異常による行使成功確率上昇値を取得
        var aAbnormal = attacker?.AbnormalControl.GetState(CommandProperty.AbnormalType.Hallucination) as AbnormalHallucination;
        // The hallucination state comes back null when the attacker is null or has no such state,
        // and Calc receives it either way.
        var aPutEffect = AbnormalHallucination.Calc(aAbnormal);

        // アビリティによる行使成功確率上昇値を取得
        var aAbility = attacker == null ? 1.0f : attacker.AbilityController.CalcPutCommandSuccessRate(command);

        // 異常による受け成功確率下降値を取得
        var dAbnormal = 1.0f;
        // Brumous lowers the rate only between opposing teams, and only when the attacker lacks a
        // valid AntiBrumous ability.
        if (attacker != null && defender != null && attacker.Team != defender.Team
            && !attacker.AbilityController.HasValidAbility(AbilityProperty.BattleAbilityType.AntiBrumous))
        {
            var state = defender.AbnormalControl.GetState(CommandProperty.AbnormalType.Brumous);
            dAbnormal = AbnormalBrumous.Calc(state as AbnormalBrumous);
        }

        // アビリティによる受け成功確率下降値を取得
        var dAbility = defender == null ? 1.0f : defender.AbilityController.CalcGetCommandSuccessRate(command);

        // 成功確率計算
        var successPercent = CalcSuccessPercent(command.SuccessRatePercent, aPutEffect, aAbility, dAbnormal, dAbility);

        // 成功が出たか調べる
        var successed = Battle.Instance.Random.CoinToss(successPercent);

        return successed;
    }

    #endregion

    #region 補正値

    /// <summary>
    /// コンボ補正値を求める
    /// </summary>
    public static float CalcComboCorrection(int comboNum, float graceComboCoef)
    {
        // Grace scales only the bonus part of the combo rate; for example, rate 1.2 with
        // coefficient 0.5 gives 1 + 0.2 × 0.5 = 1.1, and coefficient 0 always gives 1.
        return 1f + (Battle.GetComboTable().GetComboRateOrDefault(comboNum) - 1f) * graceComboCoef;
    }
    #endregion
}
