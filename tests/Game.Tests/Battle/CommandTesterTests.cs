using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The command tester, CommandTestBattle, as its scene starts it: a command from the tester's parameter, played by the
/// game's model when the act button is pressed, its target chosen by the tester's target AI, which counts every avatar
/// as targetable.
/// </summary>
[Collection("Engine")]
public class CommandTesterTests : BattleSceneTests, System.IDisposable
{
    public CommandTesterTests(AssetHostFixture host) : base(host)
    {
    }

    /// <summary>The objects kept across scenes that the tester loads go with its battle.</summary>
    public new void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (DontDestroyObjects.IsValid)
        {
            Object.Destroy(DontDestroyObjects.Instance.gameObject);
        }
        base.Dispose();
    }

    /// <summary>The exceptions logged while the tester plays (the objects kept across scenes turn Unity's log off; the tester turns it on).</summary>
    readonly List<string> exceptions_ = new List<string>();

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) { exceptions_.Add(stackTrace); }
    }

    CommandTestParameter param_;
    UnityEngine.UI.Button act_;
    BattleAvatar<BattleAvatarModel> ally_;
    BattleAvatar<BattleAvatarModel> enemy_;

    /// <summary>
    /// The command tester's scene (not written) as it holds the tester: the battle prefab's parts under the
    /// CommandTestBattle, with the tester's parameter (the shipped character against the shipped group 1) and act button.
    /// The tester starts its battle and waits in the allies' phase for the button.
    /// </summary>
    void SetUp()
    {
        var root = new GameObject("CommandTestBattle");
        root.SetActive(false);
        foreach (Transform part in ResourceLoader.Load<GameObject>("Battle", ResourceLoader.DataFolder.BattleUI).transform)
        {
            Object.Instantiate(part.gameObject, root.transform, false);
        }
        param_ = ScriptableObject.CreateInstance<CommandTestParameter>();
        param_.enemy_ = EnemyGroupDataBundle.Load(1)[0];
        param_.yaorozu_ = new[] { YaorozuMasterData.Load(10001) };
        act_ = new GameObject("BtnAct").AddComponent<UnityEngine.UI.Button>();
        var tester = root.AddComponent<CommandTestBattle>();
        foreach (var field in new[] { ("param_", (object)param_), ("actStartButton_", act_) })
        {
            typeof(CommandTestBattle).GetField(field.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(tester, field.Item2);
        }
        root.SetActive(true);
        Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler() != null && Battle.GetRuler().CurrentPhase == BattleInfo.Phase.AllyAction));
        ally_ = Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).Single();
        enemy_ = Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Single();
        Debug.logger.logEnabled = true;
        Application.logMessageReceived += OnLog;
    }

    /// <summary>Plays a skill as the tester's act button does; the damage it did (the tester refills the HP after). Its hits throw nothing.</summary>
    int Play(string skillId)
    {
        JsonUtility.FromJsonOverwrite("{\"commandType_\": 1, \"commandId_\": \"" + skillId + "\"}", param_);
        act_.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => enemy_.Hp < enemy_.MaxHp));
        var damage = enemy_.MaxHp - enemy_.Hp;
        Assert.True(EngineLoop.RunUntil(() => enemy_.Hp == enemy_.MaxHp && !ally_.IsAnimating));
        Assert.True(exceptions_.Count == 0, string.Join("\n", exceptions_));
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
        // SKL0005 is the slash SKL0001 carrying a killer ability against the enemy's element (ABI0022, +10 %). Each
        // action of the tester's turn adds to the combo, which raises the damage of the next.
        var plain = Play("SKL0001");
        var withAbility = Play("SKL0005");
        var plainAfter = Play("SKL0001");
        // The ability leaves with the command: the slash after it does less, for all its greater combo.
        Assert.True(withAbility > plainAfter && plainAfter >= plain);
    }
}
