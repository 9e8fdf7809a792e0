using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoonSharp.Interpreter;
using UnityEngine;

/// <summary>
/// マップアクションのLua実行体
/// The script (a TextAsset in DataFolder.MapAction) runs as a Lua coroutine and drives the chained actions:
/// In(n, charaId[, message]), Action(n), Out(n, charaId[, message]) play the n-th action of the chain (from 1);
/// Message(text[, name]), Choice(text, choices[, name]) (returns the chosen index), BackGround(name), Chara(id);
/// GetVariable(type, id), SetVariable(type, id, value) with type 0 Local, 1 Global, 2 Quest;
/// NameEntry(text) asks the player's name in the input window (1 to 10 characters, no prohibited word) and keeps it as
/// the tutorial's player name (LocalSaveData), which the introduction's name entry sends; its telemetry stage UserName goes.
/// Quiz(charaId, quizId) asks the Quiz table's quiz of the point's standby room with the character shown (MapQuiz) and
/// returns its result: 0 correct, 1 incorrect, 2 disconnected.
/// In the tutorial battle's ally phase (Tutorial/TutorialBattle): BattleMessage(text[, name, charaId]) shows the battle
/// monitor's message and waits for its tap; BattleCommandInput(allyOrder, type, enable) (AllyCommandInputType; a
/// negative order for every ally) and BattleTargetInput(team, order, enable) open or close the battle's input.
/// Without a file name each chained action plays In, Action and Out in turn with charaId -1 (the point's own keeper).
/// A resume replays the script: up to the saved restore point the steps are skipped (IsSkipLuaAction) and
/// choices answer what was chosen before.
/// </summary>
public class MapActionLua
{
    public static Func<string, TextAsset> DEBUG_LOAD_LUA = name => ResourceLoader.Load<TextAsset>(name, ResourceLoader.DataFolder.MapAction);

    const string api_ =
        "function In(n, id, m) _start('in', n, id, m) return coroutine.yield() end\n" +
        "function Action(n) _start('action', n) return coroutine.yield() end\n" +
        "function Out(n, id, m) _start('out', n, id, m) return coroutine.yield() end\n" +
        "function Message(t, name) _start('message', t, name) return coroutine.yield() end\n" +
        "function Choice(t, c, name) _start('choice', t, c, name) return coroutine.yield() end\n" +
        "function NameEntry(t) _start('name', t) return coroutine.yield() end\n" +
        "function Quiz(id, q) _start('quiz', id, q) return coroutine.yield() end\n" +
        "function BattleMessage(t, name, id) _start('battle', t, name, id) return coroutine.yield() end\n";

    MapAction owner_;
    string script_;
    ActionLuaCacheData cache_ = new ActionLuaCacheData { ReturnValues = new List<string>() };
    int restoreTarget_;
    int restoreCount_;
    IEnumerator step_;
    int choice_;
    int replayed_;

    public MapActionLua(MapAction owner, string luaFileName)
    {
        owner_ = owner;
        if (!string.IsNullOrEmpty(luaFileName))
        {
            var asset = DEBUG_LOAD_LUA(luaFileName);
            script_ = asset != null ? asset.text : null;
            IsValid = script_ != null;
        }
        else
        {
            IsValid = true;
        }
    }

    public bool IsValid { get; private set; }

    /// <summary>
    /// 保存地点まで再生中（演出・通信を飛ばす）
    /// </summary>
    public bool IsSkipLuaAction { get { return restoreCount_ < restoreTarget_; } }

    public void AddRestorePoint()
    {
        restoreCount_++;
        if (IsSkipLuaAction) { return; }
        cache_.RestorePoint = restoreCount_;
        owner_.SaveCache(cache_);
    }

    public void Restore(ActionLuaCacheData cache)
    {
        cache_ = cache;
        cache_.ReturnValues = cache_.ReturnValues ?? new List<string>();
        restoreTarget_ = cache.RestorePoint;
    }

    public IEnumerator Play()
    {
        restoreCount_ = 0;
        replayed_ = 0;
        if (script_ == null)
        {
            foreach (var impl in owner_.ActionList)
            {
                yield return impl.In(-1, null);
                yield return impl.Action();
                yield return impl.Out(-1, null);
            }
            yield break;
        }
        var lua = new Script(CoreModules.Preset_HardSandbox | CoreModules.Coroutine);
        lua.Globals["_start"] = (Action<string, DynValue, DynValue, DynValue>)Start;
        lua.Globals["GetVariable"] = (Func<int, string, int>)((type, id) => owner_.GetVariableData((ActionVariableType)type).GetValueOrDefault(id));
        lua.Globals["SetVariable"] = (Action<int, string, int>)((type, id, value) => owner_.GetVariableData((ActionVariableType)type).SetValue(id, value));
        lua.Globals["BackGround"] = (Action<string>)(name => { cache_.BgName = name; MapScenarioObjects.Instance.ShowBackGround(name); });
        lua.Globals["Chara"] = (Action<int>)(id => { cache_.CharaId = id; MapScenarioObjects.Instance.ShowChara(id, MapTransition.None); });
        lua.Globals["BattleCommandInput"] = (Action<int, int, bool>)((order, type, enable) => BattleTutorialManager.SetBattleCommandInputEnableOrSkip(order, (AllyCommandInputType)type, enable));
        lua.Globals["BattleTargetInput"] = (Action<int, int, bool>)((team, order, enable) => BattleTutorialManager.SetBattleTargetInputEnableOrSkip(team, order, enable));
        lua.DoString(api_);
        var coroutine = lua.CreateCoroutine(lua.LoadString(script_)).Coroutine;
        coroutine.Resume();
        while (coroutine.State == CoroutineState.Suspended)
        {
            DynValue value = DynValue.Nil;
            if (step_ == null)
            {
                // Choice while replaying: the answer given before the interruption.
                value = DynValue.NewNumber(int.Parse(cache_.ReturnValues[replayed_++]));
            }
            else
            {
                choice_ = -1;
                yield return step_;
                if (choice_ >= 0)
                {
                    cache_.ReturnValues.RemoveRange(replayed_, cache_.ReturnValues.Count - replayed_);
                    cache_.ReturnValues.Add(choice_.ToString());
                    replayed_++;
                    value = DynValue.NewNumber(choice_);
                }
            }
            coroutine.Resume(value);
        }
    }

    void Start(string kind, DynValue a, DynValue b, DynValue c)
    {
        var impl = (kind == "in" || kind == "action" || kind == "out") ? owner_.ActionList[(int)a.Number - 1] : null;
        var message = c.IsNil() ? null : c.String;
        switch (kind)
        {
            case "in": step_ = impl.In((int)b.Number, message); break;
            case "action": step_ = impl.Action(); break;
            case "out": step_ = impl.Out((int)b.Number, message); break;
            case "message":
                step_ = IsSkipLuaAction ? Enumerable.Empty<object>().GetEnumerator() : MapMessageHud.Instance.ShowMessage(a.String, b.IsNil() ? null : b.String);
                break;
            case "choice":
                var replay = IsSkipLuaAction && replayed_ < cache_.ReturnValues.Count;
                step_ = replay ? null : MapMessageHud.Instance.ShowTextChoiceMessage(a.String, b.String, i => choice_ = i, message);
                break;
            case "quiz":
                var answered = IsSkipLuaAction && replayed_ < cache_.ReturnValues.Count;
                step_ = answered ? null : MapBody.Instance.MapQuiz.WaitForTryingQuiz((int)a.Number, (int)b.Number, owner_.LocalVariableUniqId, r => choice_ = (int)r);
                break;
            case "battle":
                step_ = IsSkipLuaAction ? Enumerable.Empty<object>().GetEnumerator() : MapMessageHud.Instance.ShowBattleMonitorMessage(a.String, b.IsNil() ? null : b.String, c.IsNil() ? 0 : (int)c.Number, Vector2.zero);
                break;
            case "name":
                step_ = IsSkipLuaAction ? Enumerable.Empty<object>().GetEnumerator() : MapMessageHud.Instance.ShowInputMessage(a.String, MapInputWindow.Type.Text, field =>
                {
                    Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_ = field.text;
                    Singleton<LocalSaveData.Body>.Instance.Save();
                    // The tutorial's stage of the player's name (nothing else sends it).
                    Singleton<MenuLocalDataUtility>.Instance.SendTelemetry(Telemetry.TutorialRecord.Stage.UserName);
                }, 1, 10, true);
                break;
        }
    }
}
