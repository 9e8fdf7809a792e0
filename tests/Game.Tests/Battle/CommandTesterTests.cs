using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The command tester's ruler in the battle scene: a command from the tester's parameter, played by the game's model,
/// its target chosen by the tester's target AI, which counts every avatar as targetable.
/// </summary>
[Collection("Engine")]
public class CommandTesterTests : BattleSceneTests
{
    public CommandTesterTests(AssetHostFixture host) : base(host)
    {
    }

    BattleAvatar<BattleAvatarModel> ally_;
    BattleAvatar<BattleAvatarModel> enemy_;

    /// <summary>As CommandTestBattle.Exec sets its ruler up, with one ally and the shipped enemy.</summary>
    void SetUp()
    {
        BattleRunTests.LoadBattleScene();
        var battle = Battle.Instance;
        var ruler = new CommandTestBattleRuler(new BattleEventHandler<BattleAvatarModel>());
        var allyData = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10001)));
        allyData.Team = BattleInfo.Team.Ally;
        ally_ = new CommandTestYaorozu(ruler, allyData, battle.ModelManager.GetAllyAvatarModels(new[] { allyData })[0]);
        var enemyData = new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0001")));
        enemyData.Team = BattleInfo.Team.Enemy;
        enemyData.AlignmentOrder = 1;
        enemy_ = new BattleAragamiAvatar<BattleAvatarModel>(ruler, enemyData,
            battle.ModelManager.GetEnemyAvatarModels(new List<BattleAragamiData> { enemyData }, battle.FieldCamera)[0]);
        ruler.Initialize(new BattleWaveData[0], new BattleMemberList<BattleAvatarModel>(new List<BattleAvatar<BattleAvatarModel>> { ally_ }),
                         new CommandTestCacheHolder(new List<BattleCharacterData> { allyData }));
        ruler.Members.SetEnemy(new List<BattleAvatar<BattleAvatarModel>> { enemy_ });
    }

    /// <summary>Plays a skill as the tester's act button does; the damage it did, with the HP refilled after.</summary>
    int Play(string skillId)
    {
        var param = ScriptableObject.CreateInstance<CommandTestParameter>();
        JsonUtility.FromJsonOverwrite("{\"commandType_\": 1, \"commandId_\": \"" + skillId + "\"}", param);
        ally_.Action(param.GetCommand(ally_.Data));
        Assert.True(EngineLoop.RunUntil(() => enemy_.Hp < enemy_.MaxHp && !ally_.IsAnimating));
        var damage = enemy_.MaxHp - enemy_.Hp;
        enemy_.Hp = enemy_.MaxHp;
        return damage;
    }

    [Fact]
    public void TesterRulerHitsAnEnemyTheBattlePassesOver()
    {
        SetUp();
        // An enemy that has fled: the battle's target AI passes it over.
        enemy_.Data.IsEscape = true;
        Assert.True(Play("SKL0001") > 0);
    }

    [Fact]
    public void AbilityOfACommandRaisesItsDamageWhileItPlays()
    {
        SetUp();
        var plain = Play("SKL0001");
        // SKL0005 is the same slash carrying a killer ability against the enemy's element (ABI0022, +10 %).
        Assert.True(Play("SKL0005") > plain);
        // The ability leaves with the command.
        Assert.Equal(plain, Play("SKL0001"));
    }
}
