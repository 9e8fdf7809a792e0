/*
 * Runs a battle on top of the map and brings the map back afterwards. The private OnBattle
 * coroutine hides the map UI, loads the battle scene additively behind a fade and waits for the
 * battle's result callback. It then unloads the scene and writes the result into the party and
 * rewards. Finally it restores weather, input, map and HUD before passing the result on. The
 * public overloads build single-player or multiplayer battle game data and route into it; the
 * multiplayer one also copies ally status into the party at the battle's start phase.
 * BattleResultCacheApply applies a quest battle result saved to a local file and then deletes that
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using NorneRel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Map状態からバトルシーンへの切り替えを行う
/// </summary>
public static class MapBattle
{
    /// <summary>
    /// 通常戦闘でコンティニュー可能か
    /// </summary>
    public static bool DefaultContinuable
    {
        get
        {
            // Continuing is allowed unless the current quest's master data sets continueUnable_.
            return !MapBody.GetGameData().N(g => g.QuestData.MasterData.continueUnable_);
        }
    }

    /// <summary>
    /// 戦闘シーンを呼び出す
    /// </summary>
    private static IEnumerator OnBattle(BattleGameData gameData, Action<BattleResult> battleResult = null)
    {
        // Without a valid MapBody nothing runs and the result callback is never called.
        if (!SingletonBehaviour<MapBody>.IsValid) yield break;

        var partyList = new List<BattleCharacterData>();
        foreach (var partyMember in SingletonBehaviour<MapBody>.Instance.GameData.PartyList)
        {
            // Party members are converted in list order; OnBattleEnd later pairs results back to
            // PartyList by the same index.
            partyList.Add(partyMember.GetBattleCharacterData() as BattleCharacterData);
        }

        var isEnd = false;

        //戦闘開始
        SingletonBehaviour<MapHud>.Instance.HideHeader();
        SingletonBehaviour<MapHud>.Instance.HideFooter();
        SingletonBehaviour<MapMessageHud>.Instance.DisActive();
        SingletonBehaviour<MapScenarioObjects>.Instance.DisActive();
        SingletonBehaviour<MapScenarioObjects>.Instance.ShowWeather(MapWeather.None);
        // The map's event system stays off for the whole battle so map input does not react under
        // the battle scene; it is turned back on after the scene is unloaded.
        SingletonBehaviour<MapBody>.Instance.EventSystem.gameObject.SetActive(false);
        // Additive loading keeps the map scene loaded, which is why the map is only hidden and the
        // battle scene is unloaded by name afterwards.
        BattleBodyStarter.LoadMode = LoadSceneMode.Additive;

        BattleResult result = null;

        SingletonBehaviour<MapScenarioObjects>.Instance.SetTapguardActive(false);
        MapTutorialManager.SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.BattleStart);
        Observable
            .FromCoroutine(
                () => BattleBodyStarter.Load(FadeManager.FadeType.MAP_BATTLE_FADE_OUT)
            )
            .Subscribe(_ =>
            {
                // Runs once the fade-out and scene load finish, so the map disappears behind the
                // fade.
                SingletonBehaviour<MapBody>.Instance.HideMap();
                BattleBodyStarter.Start(gameData, new BattlePartyMemberData(partyList, MapBody.GetGameData().AssistCharaList), SingletonBehaviour<MapBody>.Instance.Cache.SavePassword,
                    r =>
                    {
                        // The result is stored before the flag is read; the wait below polls isEnd
                        // every frame.
                        isEnd = true;
                        result = r;
                    }
                );
            });

        yield return new WaitWhile(() => !isEnd);

        yield return SceneManager.UnloadSceneAsync("BattleBody");

        // The result is applied to the party and rewards before the map is shown again; result may
        // be null here.
        OnBattleEnd(result);

        // Weather was cleared before the battle; it is restored from the action cache's Lua
        // weather only when an action cache exists, otherwise it stays cleared.
        if (SingletonBehaviour<MapBody>.Instance.Cache.ActionCache != null)
        {
            SingletonBehaviour<MapScenarioObjects>.Instance.ShowWeather((MapWeather)SingletonBehaviour<MapBody>.Instance.Cache.ActionCache.Lua.Weather);
        }
        SingletonBehaviour<MapBody>.Instance.EventSystem.gameObject.SetActive(true);
        SingletonBehaviour<MapBody>.Instance.ShowMap();
        // Only a non-null, non-error Win uses the end-of-battle fade; a loss, an error or a null
        // result uses the normal map fade.
        var fade = (result.IsNullOrError() || result.GameResult != BattleInfo.GameState.Win)
            ? FadeManager.FadeType.MAP_BATTLE_FADE_IN
            : FadeManager.FadeType.MAP_BATTLE_END_FADE_IN;
        yield return FadeManager.StartFade(fade, 1f);
        SingletonBehaviour<MapScenarioObjects>.Instance.SetTapguardActive(true);
        SingletonBehaviour<MapHud>.Instance.ShowHeader();
        SingletonBehaviour<MapHud>.Instance.ShowFooter();
        // The caller's callback runs last, after the map and HUD are back.
        if (battleResult != null) battleResult(result);
    }

    /// <summary>
    /// クエスト内のアクション、個々のパラメータから戦闘シーンを呼び出す
    /// </summary>
    /// <param name="actionPointId"></param>
    /// <param name="actionId"></param>
    /// <param name="actionKeyCode"></param>
    /// <param name="enemyGroupId"></param>
    /// <param name="continuable"></param>
    /// <param name="battleResult"></param>
    /// <returns></returns>
    public static IEnumerator
    OnBattle(int actionPointId, int actionId, int actionKeyCode, int enemyGroupId, bool continuable,
            Action<BattleResult> battleResult = null)
    {
        var gameData = new BattleGameDataFromQuest(MapBody.GetGameData(),
                actionPointId, actionId, actionKeyCode, enemyGroupId, continuable, MapField.GetMapOperator());

        yield return OnBattle(gameData, battleResult);
    }

    public static IEnumerator
    OnBattle(int actionPointId, int actionId, int actionKeyCode, int enemyGroupId,
            Action<BattleResult> battleResult = null)
    {
        // Same as the overload above, with continuation decided by DefaultContinuable.
        yield return OnBattle(actionPointId, actionId, actionKeyCode, enemyGroupId, DefaultContinuable, battleResult);
    }

    /// <summary>
    /// クエスト内のアクション、個々のパラメータから戦闘シーンを呼び出す
    /// </summary>
    /// <param name="apLocalVariableUniqId"></param>
    /// <param name="actionPointId"></param>
    /// <param name="actionId"></param>
    /// <param name="actionKeyCode"></param>
    /// <param name="enemyGroupId"></param>
    /// <param name="solveCallback">戦闘じゃなくとも、クエスト攻略したいときはこちら</param>
    /// <param name="battleResult"></param>
    /// <returns></returns>
    public static IEnumerator
    OnMultiBattle(int apLocalVariableUniqId, int actionPointId, int actionId, int actionKeyCode, int enemyGroupId,
        Action<BattleResult> battleResult = null, Action solveCallback = null)
    {
        var controller = MapBody.GetMultiController();
        // Without a multiplayer controller this falls back to the single-player battle below.
        if (controller)
        {
            var player = controller.GetPlayersInStandbyRoom(apLocalVariableUniqId);
            // An empty or missing standby-room player list ends the coroutine without a battle or
            // a callback.
            if (player.IsNullOrEmpty()) yield break;

            // Stored multiplayer battle data for this room is cleared before the battle and again
            // after it.
            SingletonBehaviour<BattleMultiOperatorHolder>.Instance.N(s => s.ClearStorage(apLocalVariableUniqId));

            var refer = new BattleStandbyRoomRefer(
                controller.PlayerId, apLocalVariableUniqId, solveCallback
            );
            var game = new BattleGameDataFromMultiQuest(MapBody.GetGameData(),
                actionPointId, actionId, actionKeyCode, enemyGroupId, DefaultContinuable,
                MapField.GetMapOperator(), refer);

            BattleResult result = null;
            // The start-phase subscription lives only for this battle; disposing it after OnBattle
            // returns stops later start phases from overwriting the party.
            using (game.OnStartPhaseAsObservable().Subscribe(d => SaveBattleCharacterStatusInMulti(d.allies_)))
            {
                yield return OnBattle(game, r => result = r);
            }
            // The player states gathered by the room reference during the battle are attached to
            // the result; a null result gets nothing.
            if (result != null) result.LastPlayerStates = refer.LastPlayerStates;

            if (battleResult != null) battleResult(result);
            SingletonBehaviour<BattleMultiOperatorHolder>.Instance.N(s => s.ClearStorage(apLocalVariableUniqId));
        }
        else
        {
            yield return OnBattle(actionPointId, actionId, actionKeyCode, enemyGroupId, battleResult);
        }
    }

    /// <summary>
    /// 戦闘終了後のデータを保存する
    /// </summary>
    /// <param name="result"></param>
    private static void OnBattleEnd(BattleResult result)
    {
        // A null or error result is recorded as a web error on the map data.
        SingletonBehaviour<MapBody>.Instance.MapData.SetWebError(result.IsNullOrError());

        var game = SingletonBehaviour<MapBody>.Instance.GameData;
        // Passed to each character's OnBattleEnd as minHp: 1 for a multiplayer quest, 0 otherwise.
        var minHp = game.QuestData.IsMultiQuest ? 1 : 0;
        SingletonBehaviour<MapHud>.Instance.Footer.CharacterMenu.UpdateMaxValue();
        // A null result yields no ally data, so no character is updated; otherwise the i-th ally
        // data is applied to PartyList[i].
        foreach (var zip in result.N(Enumerable.Empty<BattleYaorozuData>(), r => r.AllyDatas).Select((v, i) => new { v, i }))
        {
            var chara = game.PartyList[zip.i];
            chara.OnBattleEnd((BattleCharacterData)zip.v, minHp);
        }

        // Rewards are added only for a non-error result that carries a reward.
        if (!result.IsNullOrError() && result.BattleReward != null)
        {
            game.AddItems(result.BattleReward.rewards, true);
        }
    }

    /// <summary>
    /// 戦闘終了後のデータを保存する
    /// </summary>
    /// <param name="getResult"></param>
    /// <returns></returns>
    public static IEnumerator BattleResultCacheApply(Action<BattleInfo.GameState> getResult = null)
    {
        string path = BattleCacheData.GetCacheDataFileName(BattleGameData.Type.Quest);

        // With no cache file this does nothing and getResult is not called.
        if (System.IO.File.Exists(SaveLoadUtility.GetFilePath(path, SaveLoadFormat.Json)))
        {
            using (var loadSync = SaveLoadUtility.LoadByLocal<BattleCacheData>(path, SaveLoadFormat.Json,
                SingletonBehaviour<MapBody>.Instance.Cache.SavePassword))
            {
                yield return loadSync;

                // A failed load leaves the cache file in place and skips every update.
                if (!loadSync.IsSucceed)
                {
                    yield break;
                }

                BattleCacheData cacheData = loadSync.Result;

                if (getResult != null) getResult(cacheData.BattleGameState);

                var gameData = SingletonBehaviour<MapBody>.Instance.GameData;
                var minHp = gameData.QuestData.IsMultiQuest ? 1 : 0;
                // Cached allies map to PartyList by position, using the same minHp rule as
                // OnBattleEnd.
                foreach (var zip in cacheData.Allies.Select((v, i) => new { v, i }))
                {
                    var chara = gameData.PartyList[zip.i];
                    chara.OnBattleEnd(zip.v.Status, minHp);
                }

                gameData.AddDropItemHistory(cacheData.ResultReward);

                // The cache is deleted only after its status and drops have been applied, so
                // stopping before this point leaves it for the next call.
                BattleCacheData.Delete(BattleGameData.Type.Quest);
            }
        }
    }

    /// <summary>
    /// 戦闘開始時のキャラクターのステータスを保存しておく
    /// </summary>
    /// <param name="battleCharacters"></param>
    private static void SaveBattleCharacterStatusInMulti(List<BattleCharacterData> battleCharacters)
    {
        if (MapBody.GetGameData() == null) return;
        var game = MapBody.GetGameData();
        // The party and battle lists must have the same length, e.g. 4 and 4; on any mismatch no
        // status is copied.
        if (game.PartyList.CountOrDefault() != battleCharacters.CountOrDefault()) return;

        for (var i = 0; i < battleCharacters.CountOrDefault(); i++)
        {
            var srcChara = battleCharacters[i];
            var destChara = game.PartyList[i];
            destChara.CopyStatusFrom(YaorozuStatusCacheData.Create(srcChara.Status), 1);
        }
        // The updated party list is then passed to the map cache's valid cache through
        // SetMapPartyData.
        MapBody.GetCache().N(g => g.GetValidCache())
            .N(g => g.SetMapPartyData(game.PartyList));
    }
}
