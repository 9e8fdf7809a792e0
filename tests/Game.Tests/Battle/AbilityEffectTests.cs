using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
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

    [Fact]
    public void TheKatanasAbilityChangesItsWearersFight()
    {
        using var server = TitleFlowTests.StartServer();
        var account = server.FindAccount(TitleFlowTests.CreateAccount("Taro").guestId_);
        // Twins: 10002 and 10003 ship with the same battle status. 10003 wears the katana in its first slot, as the
        // equipment change leaves it; the game loads the player's data and the quest's party from it.
        account.Save["equipment"].AsArray().Add(new JsonObject { ["id"] = 1, ["equipment_master_id"] = 1, ["ability_id"] = "", ["reinforce_level"] = 0 });
        MenuPlayer.Own(account, 10002);
        MenuPlayer.Own(account, 10003);
        account.Save["yaorozu"].AsArray().First(x => (int)x["id"] == 10003)["equipment_1"] = 1;
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        var party = new[] { 10002, 10003 }.Select(id => new QuestCharacterData(LoadUserData.User.YaorozuList.GetItemOrDefault(id).Data).GetBattleCharacterData()).ToList<BattleCharacterData>();
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), new BattlePartyMemberData(party), null);
        // The katana's ability (ABI0020, SP +10 %) raises its wearer's SP in the fight; the katana itself gives no SP.
        var allies = Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).ToList();
        Assert.Equal(0, EquipmentMasterData.Load(1).primalSp_);
        Assert.True(allies[1].Data.MaxSp > allies[0].Data.MaxSp, allies[0].Data.MaxSp + " -> " + allies[1].Data.MaxSp);
    }
}
