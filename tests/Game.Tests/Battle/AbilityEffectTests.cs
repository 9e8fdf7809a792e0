using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The abilities that change a value the battle computes, carried by a character of a battle started as BattleBodyStarter starts one.</summary>
[Collection("Engine")]
public class AbilityEffectTests : BattleSceneTests
{
    public AbilityEffectTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void EachChangeAbilityRaisesItsNumberByItsRate()
    {
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), BattleRunTests.Party(20), null);
        var ally = (BattleYaorozuAvatar<BattleAvatarModel>)Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).First();
        var enemy = Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Single();
        var data = (BattleYaorozuData)ally.Data;
        // The quest's character that the battle's ending hands its HP and SP back to, after a battle that left it at 1 HP and no SP.
        var member = new QuestCharacterData(data.YaorozuData);
        data.Hp = 1;
        data.Sp = 0;
        System.Func<string, CommandData> skill = id => SkillCommandData.LoadSkill(id, data.CharaData);
        var numbers = new Dictionary<string, System.Func<float>>
        {
            ["ABI0013"] = () => { member.OnBattleEnd(data, 1); return member.Hp; },
            ["ABI0014"] = () => { member.OnBattleEnd(data, 1); return member.Sp; },
            ["ABI0015"] = () => BattleCalculator.CalculateHeal(data, data, skill("SKL0003"), BattleCommandOption.default_),
            ["ABI0016"] = () => data.AbilityController.CalcPutCommandSuccessRate(skill("SKL0002")),
            ["ABI0018"] = () => BattleCalculator.CalculateHpDamage(data, enemy.Data, skill("SKL0001"), BattleCommandOption.default_, out _, out _, out _),
            ["ABI0019"] = () => data.MaxHp,
            ["ABI0020"] = () => data.MaxSp,
            ["ABI0021"] = () => ally.GetNeedPoint(skill("SKL0001").NeedPoint * 10),
        };
        foreach (var number in numbers)
        {
            var without = number.Value();
            var ability = new BattleAbilityData(AbilityMasterData.Load(number.Key));
            data.AbilityController.AddCommandAbility(ability);
            Assert.True(number.Value() > without, number.Key + ": " + without + " -> " + number.Value());
            data.AbilityController.RemoveCommandAbility(ability);
        }
    }
}
