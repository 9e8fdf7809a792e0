using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model = TargetAITests.Model;

/// <summary>
/// A quest battle set up as Battle.PlayBattle sets it up (battle data from the quest, the battle cache, allies, assists,
/// enemies made per wave), with the test model and the turn-start and ally phases.
/// </summary>
public class HeadlessBattle
{
    // The map hands on its 32-character save secret (16 for the key, 16 for the IV).
    const string Password = "0123456789abcdef0123456789abcdef";

    public readonly BattleGameData game_ = new BattleGameData(QuestMasterData.Load(1001), 1, false, null, null);
    public readonly List<BattleCharacterData> allies_ = new List<BattleCharacterData> { Yaorozu(10001), Yaorozu(10002) };
    public readonly List<BattleAssistCharacterData> assists_;
    public readonly BattleCacheHolder<Model> cache_ = new BattleCacheHolder<Model>();
    public readonly AllyActionPhase<Model> allyPhase_ = new AllyActionPhase<Model>();
    public BattleRuler<Model> ruler_;
    public List<BattleAvatar<Model>> avatars_;

    static BattleCharacterData Yaorozu(int id)
    {
        return new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(id)));
    }

    public HeadlessBattle(params int[] assistIds)
    {
        assists_ = assistIds.Select(id => new BattleAssistCharacterData(AssistCharacterData.Load(id))).ToList();
        AssetHostFixture.Run(cache_.Initialize(Password, game_, allies_, assists_));
    }

    public IEnumerator Execute(IBattleAssistModel<Model> assistModel = null)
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
        var assists = assists_.Select(data => new BattleAssistAvatar<Model>(data, assistModel)).ToList();
        ruler_.Initialize(game_.WaveList.ToArray(), new BattleMemberList<Model>(avatars_, assists), cache_);
        return ruler_.Execute();
    }
}
