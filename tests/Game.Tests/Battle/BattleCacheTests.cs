using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Model = TargetAITests.Model;

/// <summary>
/// A battle interrupted during the allies' phase resumes from the local battle cache: statuses restored, the actions
/// already chosen replayed, the turn carried on.
/// </summary>
[Collection("Engine")]
public class BattleCacheTests
{
    public BattleCacheTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    class Run
    {
        // The map hands on its 32-character save secret (16 for the key, 16 for the IV).
        const string Password = "0123456789abcdef0123456789abcdef";
        public BattleGameData game_ = new BattleGameData(QuestMasterData.Load(1001), 1, false, null, null);
        public List<BattleCharacterData> allies_ = new List<BattleCharacterData> { Yaorozu(10001), Yaorozu(10002) };
        public BattleCacheHolder<Model> cache_ = new BattleCacheHolder<Model>();
        public BattleRuler<Model> ruler_;
        public AllyActionPhase<Model> allyPhase_ = new AllyActionPhase<Model>();
        public List<BattleAvatar<Model>> avatars_;

        static BattleCharacterData Yaorozu(int id)
        {
            return new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(id)));
        }

        public Run()
        {
            AssetHostFixture.Run(cache_.Initialize(Password, game_, allies_, new List<BattleAssistCharacterData>()));
        }

        public IEnumerator Execute()
        {
            var handler = new BattleEventHandler<Model>();
            handler.createEnemyByWave_ = (ruler, wave) => wave.EnemyDataList.Select((data, i) =>
            {
                data.Team = BattleInfo.Team.Enemy;
                data.AlignmentOrder = i + 1;
                return (BattleAvatar<Model>)new BattleAragamiAvatar<Model>(ruler, data, new Model());
            }).ToList();
            ruler_ = new BattleRuler<Model>(handler);
            ruler_.SetPhaseContoller(BattleInfo.Phase.TurnStart, new TurnStartPhase<Model>());
            ruler_.SetPhaseContoller(BattleInfo.Phase.AllyAction, allyPhase_);
            avatars_ = allies_.Select((data, i) =>
            {
                data.Team = BattleInfo.Team.Ally;
                data.AlignmentOrder = i;
                return (BattleAvatar<Model>)new BattleYaorozuAvatar<Model>(ruler_, data, new Model());
            }).ToList();
            ruler_.Initialize(game_.WaveList.ToArray(), new BattleMemberList<Model>(avatars_), cache_);
            return ruler_.Execute();
        }
    }

    [Fact]
    public void InterruptedTurnResumesWithStatusesAndChosenActions()
    {
        var battle = new GameObject("Battle").AddComponent<Battle>();
        var host = new GameObject("BattleHost").AddComponent<AssetHostFixture.CoroutineHost>();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
        try
        {
            var first = new Run();
            Assert.False(first.cache_.IsRestoreCache);
            var enemyHp = first.game_.WaveList[0].EnemyDataList[0].Status.Hp -= 500;
            first.allies_[1].Status.Hp = 7;
            host.StartCoroutine(first.Execute());
            Assert.True(EngineLoop.RunUntil(() => first.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            var actor = first.avatars_[0];
            first.allyPhase_.RequestAction(actor, actor.Data.BasicCommand);
            Assert.True(EngineLoop.RunUntil(() => ((Model)actor.Model).Actions.Count == 1));
            host.StopAllCoroutines();

            var second = new Run();
            Assert.True(second.cache_.IsRestoreCache);
            Assert.Equal(enemyHp, second.game_.WaveList[0].EnemyDataList[0].Status.Hp);
            Assert.Equal(7, second.allies_[1].Status.Hp);

            host.StartCoroutine(second.Execute());
            Assert.True(EngineLoop.RunUntil(() => second.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            Assert.Equal(1, second.ruler_.TurnNo);
            Assert.Equal(actor.Data.BasicCommand.Data.Id, Assert.Single(((Model)second.avatars_[0].Model).Actions).Data.Id);
            Assert.False(second.avatars_[0].IsActable);
            Assert.True(second.avatars_[1].IsActable);
        }
        finally
        {
            BattleCacheData.Delete(BattleGameData.Type.Quest);
            Object.Destroy(host.gameObject);
            Object.Destroy(battle.gameObject);
            EngineLoop.Step();
        }
    }
}
