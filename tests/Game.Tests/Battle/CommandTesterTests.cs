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

    [Fact]
    public void TesterRulerHitsAnEnemyTheBattlePassesOver()
    {
        BattleRunTests.LoadBattleScene();
        var battle = Battle.Instance;
        // As CommandTestBattle.Exec sets its ruler up.
        var ruler = new CommandTestBattleRuler(new BattleEventHandler<BattleAvatarModel>());
        var allyData = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10001)));
        allyData.Team = BattleInfo.Team.Ally;
        var ally = new CommandTestYaorozu(ruler, allyData, battle.ModelManager.GetAllyAvatarModels(new[] { allyData })[0]);
        var enemyData = new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0001")));
        enemyData.Team = BattleInfo.Team.Enemy;
        enemyData.AlignmentOrder = 1;
        var enemy = new BattleAragamiAvatar<BattleAvatarModel>(ruler, enemyData,
            battle.ModelManager.GetEnemyAvatarModels(new List<BattleAragamiData> { enemyData }, battle.FieldCamera)[0]);
        ruler.Initialize(new BattleWaveData[0], new BattleMemberList<BattleAvatarModel>(new List<BattleAvatar<BattleAvatarModel>> { ally }),
                         new CommandTestCacheHolder(new List<BattleCharacterData> { allyData }));
        ruler.Members.SetEnemy(new List<BattleAvatar<BattleAvatarModel>> { enemy });
        // An enemy that has fled: the battle's target AI passes it over.
        enemyData.IsEscape = true;

        var param = ScriptableObject.CreateInstance<CommandTestParameter>();
        JsonUtility.FromJsonOverwrite("{\"commandType_\": 1, \"commandId_\": \"SKL0001\"}", param);
        ally.Action(param.GetCommand(ally.Data));

        Assert.True(EngineLoop.RunUntil(() => enemy.Hp < enemy.MaxHp && !ally.IsAnimating));
    }
}
