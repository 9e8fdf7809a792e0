using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A battle as the game starts one: the "BattleBody" scene loaded by BattleBodyStarter, battle data from a quest's
/// master data, Battle.StartGame and the ruler's turns, on the engine stand-in with the shipped data.
/// </summary>
[Collection("Engine")]
public class BattleRunTests
{
    public BattleRunTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>
    /// The screen fade that a scene of the game holds (kept over scene loads): its overlays' animators go to "Show" on
    /// the trigger "In" and to "Hide" on "Out".
    /// </summary>
    static GameObject FadeScene()
    {
        var fade = new GameObject("FadeManager");
        Object.DontDestroyOnLoad(fade);
        foreach (var path in new[] { "UiEncounterA", "UiEncounterEndA", "UiTransitionQuestA/Transition", "UiTransitionBattleStageA/Transition", "UiTransitionHomeA/Transition" })
        {
            var node = fade.transform;
            foreach (var name in path.Split('/'))
            {
                var child = node.Find(name) ?? new GameObject(name).transform;
                child.SetParent(node, false);
                node = child;
            }
            var controller = new RuntimeAnimatorController();
            JsonUtility.FromJsonOverwrite("{\"defaultState_\": \"Hide\", \"transitions_\": [{\"trigger\": \"In\", \"to\": \"Show\"}, {\"trigger\": \"Out\", \"to\": \"Hide\"}]}", controller);
            node.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
        }
        new GameObject("TapGuard").transform.SetParent(fade.transform, false);
        fade.transform.Find("TapGuard").gameObject.AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<Tapguard>();
        new GameObject("BlackFade").transform.SetParent(fade.transform, false);
        fade.transform.Find("BlackFade").gameObject.AddComponent<UnityEngine.UI.Image>();
        fade.AddComponent<FadeManager>();
        return fade;
    }

    /// <summary>
    /// BattleBodyStarter.Load; the scene's content, the battle loader, is put on a GameObject once the stand-in has
    /// loaded the scene (it loads no content).
    /// </summary>
    static void LoadBattleScene()
    {
        var loaded = false;
        BattleBodyStarter.LoadMode = LoadSceneMode.Single;
        Observable.FromCoroutine(() => BattleBodyStarter.Load(FadeManager.FadeType.MAP_BATTLE_FADE_OUT)).Subscribe(_ => loaded = true);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "BattleBody"));
        new GameObject("BattleBody").AddComponent<BattleBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => loaded));
    }

    static BattlePartyMemberData Party()
    {
        return new BattlePartyMemberData(new List<BattleCharacterData> {
            new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10001))),
            new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(10002))),
        });
    }

    static BattleGameData QuestBattle()
    {
        return new BattleGameDataFromQuest(QuestMasterData.Load(1001), 1, 1, 1, 1, true, null, null);
    }

    [Fact]
    public void StartsAsBattleBodyStarterDoes()
    {
        var fade = FadeScene();
        try
        {
            LoadBattleScene();
            BattleBodyStarter.Start(QuestBattle(), Party(), string.Empty, null);
            // The battle is set up and its ruler runs the turns: the allies' phase waits for their commands.
            Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler() != null && Battle.GetRuler().CurrentPhase == BattleInfo.Phase.AllyAction));
            Assert.Equal(2, Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).Count());
            Assert.Equal("ARA0001", ((BattleAragamiData)Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Single().Data).AragamiData.masterData_.id_);
        }
        finally
        {
            Object.Destroy(fade);
            Object.Destroy(Battle.Instance.gameObject);
            EngineLoop.Step();
        }
    }
}
