/*
 * Checks how abnormal states change the damage and heal values that BattleCalculator computes,
 * using battle data built straight from the shipped master data with no battle running. Each test
 * adds a state through AbnormalControl and compares the result with the value it works out by
 * hand. It then ends turns or clears the state and checks that the plain value comes back. The
 * constructor points the host at its data folder before any master data is loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Abnormal states on battle data built from the shipped master data: applied, counted down at turn ends, cleared.
/// </summary>
[Collection("Engine")]
public class AbnormalStateTests
{
    public AbnormalStateTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>
    /// Keeps only the integer HP damage and drops the avoidable flag and the font value.
    /// </summary>
    static int Damage(BattleCharacterData attacker, BattleCharacterData defender, CommandData command)
    {
        bool avoidable, critical;
        float font;
        return BattleCalculator.CalculateHpDamage(attacker, defender, command, BattleCommandOption.default_, out avoidable, out critical, out font);
    }

    [Fact]
    public void DamageUpStateAppliesTicksAndClears()
    {
        // Water's basic command takes the user's element, which the shipped state (option 3, water) raises by 10 %.
        var water = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10002)));
        var enemy = new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0001")));
        var punch = water.BasicCommand.Data;
        // Per-hit damage before armor: Strength^1.5 / 50 × Amount / 100 / HitNum. For example,
        // Strength 100, Amount 100 and HitNum 1 give 1000 / 50 = 20.
        var raw = Mathf.Pow(water.CharaData.Strength, 1.5f) / 50f * punch.Amount / 100f / punch.HitNum;
        var plain = Damage(water, enemy, punch);
        Assert.Equal((int)Mathf.Max(1f, raw - enemy.CharaData.Armor), plain);

        var data = AbnormalStateData.Load("ABN0022");
        // The 2 is the number of turn ends the state lasts; the two TurnEnd calls below check
        // exactly that.
        Assert.NotNull(water.AbnormalControl.Add<BattleAvatarModel>(data, 2, null));
        // The 10 % is applied to the raw damage before armor is subtracted, and the result is
        // still floored at 1 and then truncated.
        var raised = (int)Mathf.Max(1f, raw * 1.1f - enemy.CharaData.Armor);
        Assert.Equal(raised, Damage(water, enemy, punch));

        water.AbnormalControl.TurnEnd();
        Assert.True(water.AbnormalControl.HasValidState(CommandProperty.AbnormalType.PutDamageFluctuation));
        Assert.Equal(raised, Damage(water, enemy, punch));
        water.AbnormalControl.TurnEnd();
        // After the second turn end the state is gone, so the damage drops back to the plain
        // value.
        Assert.Equal(0, water.AbnormalControl.StatesCount);
        Assert.Equal(plain, Damage(water, enemy, punch));

        water.AbnormalControl.Add<BattleAvatarModel>(data, 2, null);
        Assert.Empty(water.AbnormalControl.Clear());
        Assert.Equal(plain, Damage(water, enemy, punch));
    }

    [Fact]
    public void ReceivedHealStateRaisesTheHealItsHolderGets()
    {
        // The shipped ABN0026 is the received-heal fluctuation (+10 %); the cure heals a share of the target's HP.
        var healer = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10002)));
        var target = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10001)));
        var cure = healer.Commands.First(c => c.Data.Id == "SKL0003").Data;
        // Amount is a percentage of the target's HP, split across the hits: Amount 30 and HP 200
        // give 60, and HitNum 2 makes that 30 per hit.
        var raw = cure.Amount * target.CharaData.Hp * 0.01f / cure.HitNum;
        Assert.Equal((int)raw, BattleCalculator.CalculateHeal(healer, target, cure, BattleCommandOption.default_));

        Assert.NotNull(target.AbnormalControl.Add<BattleAvatarModel>(AbnormalStateData.Load("ABN0026"), 2, null));
        // The 10 % is applied to the untruncated heal, and the result is truncated only once.
        Assert.Equal((int)(raw * 1.1f), BattleCalculator.CalculateHeal(healer, target, cure, BattleCommandOption.default_));
    }
}
