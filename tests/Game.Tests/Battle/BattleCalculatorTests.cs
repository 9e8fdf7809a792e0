/*
 * Checks BattleCalculator's damage and heal formulas against values the tests work out by hand
 * from the same inputs. Allies and the enemy are built fresh from master data for each test, so
 * abilities added in one check stay on that object only. The killer and resistance rates come from
 * abilities that reuse a shipped ability's type but carry a chosen target and value. This makes
 * each expected multiplier known exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's damage and heal rules, on battle data built from the shipped master data as the command tester builds it.
/// </summary>
[Collection("Engine")]
public class BattleCalculatorTests
{
    public BattleCalculatorTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    static BattleYaorozuData Ally(int id)
    {
        return new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(id)));
    }

    static BattleAragamiData Enemy()
    {
        return new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0001")));
    }

    /// <summary>
    /// Copies only the id and the ability and effect types from the shipped ability. The option
    /// (the element, tribe or damage type it aims at) and the percent value come from the caller,
    /// so the expected rate does not depend on the shipped numbers.
    /// </summary>
    static BattleAbilityData Killer(string id, int option, int value = 10)
    {
        var master = AbilityMasterData.Load(id);
        return new BattleAbilityData(new AbilityMasterData { id_ = master.id_, abilityType_ = master.abilityType_, effectType_ = master.effectType_,
                                                              optionValueInt_ = option, effectValue_ = value });
    }

    static int Damage(BattleCharacterData attacker, BattleCharacterData defender, CommandData command, out bool isCritical)
    {
        bool avoidable;
        float font;
        return BattleCalculator.CalculateHpDamage(attacker, defender, command, BattleCommandOption.default_, out avoidable, out isCritical, out font);
    }

    /// <summary>
    /// The same formula the calculator is checked against: the per-hit raw damage is scaled by coef
    /// before armor is subtracted, floored at 1, then truncated.
    /// </summary>
    static int Expected(BattleCharacterData attacker, BattleCharacterData defender, CommandData command, float coef)
    {
        var raw = Mathf.Pow(attacker.CharaData.Strength, 1.5f) / 50f * command.Amount / 100f / command.HitNum * coef;
        return (int)Mathf.Max(1f, raw - defender.CharaData.Armor);
    }

    [Fact]
    public void AttackDamageFollowsStrengthArmorElementAndKillers()
    {
        var fire = Ally(10001);
        var slash = fire.Commands.First(c => c.Data.Id == "SKL0001").Data;
        var enemy = Enemy();
        bool critical;

        Assert.Equal(Expected(fire, enemy, slash, 1f), Damage(fire, enemy, slash, out critical));
        Assert.False(critical);

        // Fire against water is the weak element.
        var water = Ally(10002);
        Assert.Equal(Expected(fire, water, slash, BattleParameter.Param.WeakElementCoef), Damage(fire, water, slash, out critical));

        // An element killer aimed at the enemy's element and a tribe killer aimed at its tribe add their rates.
        fire.AbilityController.AddCommandAbility(Killer("ABI0001", (int)enemy.CharaData.Element));
        // One killer of 10 % gives a coefficient of 1.1, and the call also reports the hit as
        // critical.
        Assert.Equal(Expected(fire, enemy, slash, 1.1f), Damage(fire, enemy, slash, out critical));
        Assert.True(critical);
        fire.AbilityController.AddCommandAbility(Killer("ABI0002", (int)enemy.CharaData.Tribe));
        // Killer rates add rather than multiply: 1 + 0.1 + 0.1 = 1.2, not 1.21.
        Assert.Equal(Expected(fire, enemy, slash, 1.2f), Damage(fire, enemy, slash, out critical));

        // A killer aimed elsewhere does nothing.
        var other = Ally(10001);
        other.AbilityController.AddCommandAbility(Killer("ABI0001", (int)Element.Light));
        Assert.Equal(Expected(other, enemy, slash, 1f), Damage(other, enemy, slash, out critical));
        Assert.False(critical);
    }

    [Fact]
    public void DefenderResistancesToDamageTypeAndElementAdd()
    {
        var fire = Ally(10001);
        var slash = fire.Commands.First(c => c.Data.Id == "SKL0001").Data;
        var enemy = Enemy();
        bool critical;

        enemy.AbilityController.AddCommandAbility(Killer("ABI0008", (int)slash.EffectType, -10));
        Assert.Equal(Expected(fire, enemy, slash, 0.9f), Damage(fire, enemy, slash, out critical));
        enemy.AbilityController.AddCommandAbility(Killer("ABI0007", (int)slash.Element, -20));
        // Resistances add too: 1 − 0.1 − 0.2 = 0.7.
        Assert.Equal(Expected(fire, enemy, slash, 0.7f), Damage(fire, enemy, slash, out critical));
    }

    [Fact]
    public void HealScalesWithTheTargetsHp()
    {
        var healer = Ally(10002);
        var cure = healer.Commands.First(c => c.Data.Id == "SKL0003").Data;
        var target = Ally(10001);

        var heal = BattleCalculator.CalculateHeal(healer, target, cure, BattleCommandOption.default_);

        Assert.Equal((int)(cure.Amount * target.CharaData.Hp * 0.01f / cure.HitNum), heal);
        // Doubling is applied before truncation, so the result can be one more than twice the
        // plain heal: a raw 30.6 gives 30, while 61.2 gives 61.
        Assert.InRange(BattleCalculator.CalculateHeal(healer, target, cure, new BattleCommandOption(2f)), heal * 2, heal * 2 + 1);
    }
}
