/*
 * Wraps one action point's Lua script together with its master data and variable set, and builds
 * the action list from the master's action table on first use. Play checks that the Lua runner is
 * valid. It may then open a standby room and report lock and leave messages over multiplayer,
 * records a restore point, and runs the Lua as a coroutine. Restore points and playing-action
 * caches are written only when neither the point type nor any built action type is prohibited from
 * local caching. The host action is chosen once and reused for icons and sound effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ユニークIDで管理
/// 1つのLuaを実行する単位
/// 後続のチェーンアクションは変数が引き継がれる
/// </summary>
public class MapAction
{
    /// <summary>
    /// Null for instances built from a Lua file name alone, so members that read MasterData without
    /// a null check expect the first constructor.
    /// </summary>
    ActionPointMasterData master_;
    MapActionLua lua_;
    List<MapActionImpl> actionList_;
    /// <summary>
    /// Set on the first GetHostAction call that finds an action and never cleared afterwards.
    /// </summary>
    MapActionImpl hostActionCache_;

    #region ctor

    /// <summary>
    /// 実行体を生成
    /// </summary>
    /// <param name="actionPointUniqueId"></param>
    /// <param name="master"></param>
    /// <param name="variable"></param>
    public MapAction(
        int actionPointUniqueId,
        ActionPointMasterData master,
        MapActionVariable variable)
    {
        master_ = master;
        ActionPointUniqueId = actionPointUniqueId;
        Variable = variable;

        // MasterData is read here, so the first constructor needs a non-null master; the runner
        // receives this instance after the fields are assigned.
        lua_ = new MapActionLua(this, MasterData.luaFileName_);
    }

    /// <summary>
    /// 実行体を生成（セーブ・PM用のローカル変数専用）
    /// </summary>
    public MapAction(string luaFileName)
    {
        master_ = null;
        // An id of -1 makes Solve return false for this local-only instance.
        ActionPointUniqueId = -1;
        Variable = MapActionVariable.CreateNonApLocalVariable();

        lua_ = new MapActionLua(this, luaFileName);
        // The empty list is built eagerly, so ActionList never reaches the master action table,
        // which is absent here.
        actionList_ = CreateAction(null);
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// Null when no map body is available; GetVariableData then falls back to the local variables.
    /// </summary>
    static QuestGameData GameData { get { return MapBody.Available ? MapBody.Instance.GameData : null; } }

    public MapActionVariable Variable { get; private set; }

    /// <summary>
    /// アクション定義
    /// </summary>
    public ActionPointMasterData MasterData { get { return master_; } }

    public Int32 ActionPointUniqueId { get; private set; }

    /// <summary>
    /// Yields -1 when no variable set is attached.
    /// </summary>
    public Int32 LocalVariableUniqId { get { return (Variable == null) ? -1 : Variable.UniqId; } }

    /// <summary>
    ///  ローカル変量
    /// クリアフラグはDB保存が必要なため、VariableDataに入れる
    /// </summary>
    public Boolean IsClear { get { return Variable.IsClear; } }

    /// <summary>
    /// 実行体として有効か
    /// </summary>
    public Boolean IsValid { get { return (lua_ != null) && lua_.IsValid; } }

    /// <summary>
    /// コピーパーティ分岐入る場合はセーブしない
    /// </summary>
    public virtual Boolean EnableSaveRestorePoint
    {
        get
        {
            if (MasterData != null && MapActionPointTypeEx.IsProhibiddenToLocalCache(MasterData.Type))
            {
                return false;
            }
            // Reads the field rather than ActionList, so before the list is built only the point
            // type above is checked.
            return !actionList_.SelfOrEmpty().Any(x => x.Type.IsProhibiddenToLocalCache());
        }
    }

    /// <summary>
    /// 会話Luaが存在しないか
    /// </summary>
    public bool IsSkipLuaAction
    {
        get { return (lua_ != null) ? lua_.IsSkipLuaAction : false; }
    }

    /// <summary>
    /// 実行すべきアクション
    /// </summary>
    public List<MapActionImpl> ActionList { get { return actionList_ ?? (actionList_ = CreateAction(MasterData.N(m => m.ActionDataTable))); } }

    /// <summary>
    /// 近づいたら表示するか
    /// </summary>
    public Boolean HasShowNear { get { return MasterData.showNearEnable_; } }
    /// <summary>
    /// 表示判定に設定値が有効か
    /// </summary>
    public Boolean HasShowVariable { get { return VariableData.IsValidVariableId(MasterData.ShowVariableId); } }
    /// <summary>
    /// 表示判定設定が有効か
    /// </summary>
    public Boolean HasShowCondition { get { return (HasShowNear || HasShowVariable); } }
    /// <summary>
    /// 表示変量を満たすか
    /// </summary>
    public Boolean IsClearShowVariable { get { return ActionPointJudge.IsClearShowVariable(GameData, Variable, MasterData); } }
    /// <summary>
    /// 消えるか
    /// </summary>
    public Boolean IsFinished { get { return ActionPointJudge.IsFinished(GameData, Variable, MasterData); } }
    /// <summary>
    /// 待機画面開始
    /// </summary>
    public Boolean IsOpenStandbyRoom { get { return MasterData != null && MapActionPointTypeEx.NeedStandbyRoom(MasterData.Type); } }

    #endregion

    #region 実行

    public bool Solve()
    {
        // Only positive unique ids are solved, so the local-only instance with id -1 returns
        // false.
        if (ActionPointUniqueId > 0)
        {
            return Variable.Solve(true, ActionPointUniqueId);
        }
        return false;
    }

    public IEnumerator Play()
    {
        if (!IsValid)
        {
            yield break;
        }
        if (SingletonBehaviour<MapCharacterStatusMenu>.IsValid)
        {
            SingletonBehaviour<MapCharacterStatusMenu>.Instance.CharacterDetailWindow.SetInvalid();
        }
        //待機画面
        if (IsOpenStandbyRoom)
        {
            //会話に使うクイズ情報をリセットする
            var controller = MapBody.GetMultiController();
            if (controller) { controller.Storage.QuizStorages.Clear(); }
            bool result = false;
            // Assumes the party has at least one member; a false result from the callback ends
            // Play before any restore point is recorded or Lua is run.
            yield return SingletonBehaviour<MapActionHud>.Instance.OpenStandbyRoom(LocalVariableUniqId, MapBody.GetGameData().PartyList[0].CharaData.MasterId, MapActionImplFactory.ActionPointType2ActionType(this.MasterData.type_), r => result = r);
            if (!result)
            {
                yield break;
            }
            //パーティーの待機 or 待機画面の状態もコミュニケーションしておく
            if (MapBody.IsMultiConnect)
            {
                // Other party members are told that this local variable id is now taken by the
                // standby room.
                MapBody.GetMultiController().SendLockApLocalVariableUniqId(LocalVariableUniqId);
            }
        }
        // Recorded only after the standby room step has succeeded, and skipped when caching is
        // prohibited.
        AddRestorePoint();
        try
        {
            yield return lua_.Play();
        }
        finally
        {
            //待機画面
            if (IsOpenStandbyRoom)
            {
                // Sent whenever the Lua run ends or throws, provided the point still needs a
                // standby room.
                if (MapBody.IsMultiConnect)
                {
                    //フレンドを呼ばない場合も出て行ったとみなす(WAIT)。
                    MapBody.GetMultiController().SendLeaveStandbyRoom(LocalVariableUniqId);
                }
            }
        }
    }

    /// <summary>
    /// 効果音
    /// </summary>
    public void PlayActionSe()
    {
        // Null when the action list is empty, in which case no sound plays.
        var impl = GetHostAction();
        if (impl != null)
        {
            impl.PlayActionSe();
        }
    }

    #endregion

    /// <summary>
    /// 実行可能
    /// </summary>
    public Boolean IsExistType(MapActionType type)
    {
        // Builds a new filtered list on each call just to count matches.
        return GetActionList(type).Count > 0;
    }

    List<MapActionImpl> CreateAction(MapActionData[] actions)
    {
        if (actions != null)
        {
            // One implementation per data entry, in the same order; the order matters because
            // GetHostAction falls back to the first entry.
            return actions.Select(act => MapActionImplFactory.CreateAction(act, this)).ToList();
        }
        return (new List<MapActionImpl>());
    }

    /// <summary>
    /// タイプに一致するアクション一覧を取得
    /// </summary>
    public List<MapActionImpl> GetActionList(MapActionType type)
    {
        return ActionList.Where(impl => (impl.Type == type)).ToList();
    }

    /// <summary>
    /// アイコン
    /// </summary>
    public GameObject GetIconPrefab(out Sprite replaceSprite)
    {
        GameObject icon = null;
        replaceSprite = null;
        // Precedence goes from an explicit prefab id, to the None-type icon, to the host action's
        // icon, and only this last branch can set replaceSprite.
        if (!MasterData.prefabId_.IsNullOrEmpty())
        {
            icon = ResourceLoader.Load<GameObject>(MasterData.prefabId_, ResourceLoader.DataFolder.ActionPointIcon);
        }
        else if (MasterData.type_ == MapActionPointType.None)
        {
            icon = MapActionImpl.LoadNoneIcon();
        }
        else
        {
            icon = MapActionImpl.LoadIcon(GetHostAction(), out replaceSprite);
        }

        return icon;
    }

    /// <summary>
    /// アイコンの状態は固定か
    /// </summary>
    public bool IsIconStatic()
    {
        // Exactly eight point types count as static.
        return MasterData.type_ == MapActionPointType.TreasureBox
            || MasterData.type_ == MapActionPointType.Gathering
            || MasterData.type_ == MapActionPointType.Shop
            || MasterData.type_ == MapActionPointType.Inn
            || MasterData.type_ == MapActionPointType.Blacksmith
            || MasterData.type_ == MapActionPointType.Enhance
            || MasterData.type_ == MapActionPointType.Pharmacy
            || MasterData.type_ == MapActionPointType.MultiTreasureBox;
    }

    /// <summary>
    /// アクションポイントの状態（状態が変わらないアクションは、以上のチェインのみの状態で取得しているので）
    /// </summary>
    public MapActionImpl GetHostAction()
    {
        if (hostActionCache_ == null)
        {
            //チェインのトップがActionPointTypeになっていれば、それを使う
            if (MasterData != null && MasterData.type_ != MapActionPointType.None)
            {
                var actionType = MapActionImplFactory.ActionPointType2ActionType(MasterData.type_);
                // Example: if the point type maps to action type X and the list is [A, X, X], the
                // X at index 1 becomes the host.
                hostActionCache_ = ActionList.FirstOrDefault(a => a.Type == actionType);
            }
            //チェインのトップの参照はやめて無条件にトップのものを参照するようにする
            //⇒コレをやると、アクションポイントのタイプが変わった時に追従しないので戻します
            if (hostActionCache_ == null)
            {
                // Stays null when the list is empty, so every later call repeats the search.
                hostActionCache_ = ActionList.FirstOrDefault();
            }
        }
        return hostActionCache_;
    }

    /// <summary>
    /// LuaFolder用に、指定変数を取得する
    /// </summary>
    public VariableData GetVariableData(ActionVariableType type)
    {
        // Local variables always come from this action's own set; other types come from game data
        // when a map body exists, and otherwise fall back to the local set.
        if (type == ActionVariableType.Local)
        {
            return Variable.Variables;
        }
        else
        {
            if (GameData != null)
            {
                return GameData.GetVariable(type);
            }
            else
            {
                return Variable.Variables;
            }
        }
    }

    public void AddRestorePoint()
    {
        // Guards against a missing runner and against point or action types that forbid local
        // caching.
        if (lua_ != null && EnableSaveRestorePoint)
        {
            lua_.AddRestorePoint();
        }
    }

    /// <summary>
    /// 発動中のアクションを記録しておく
    /// </summary>
    public virtual void SaveCache(ActionLuaCacheData lua)
    {
        if (lua != null && EnableSaveRestorePoint)
        {
            //コピーパーティ分岐入る場合は発動中のアクションを記録しない
            var cache = new ApMapActionCacheData(lua, ActionPointUniqueId);
            // The cache pairs the Lua state with this action point's unique id.
            MapBody.GetCache().N(c => c.SetPlayingAction(cache));
        }
    }

    public override string ToString()
    {
        // Needs non-null master data, so it is not suited to the local-only constructor.
        return string.Format("questId = {0}, id={1}", MasterData.questId_, MasterData.id_);
    }

    /// <summary>
    /// 保存した途中からの続き
    /// </summary>
    public void Restore(ActionLuaCacheData cache)
    {
        // Does nothing when no Lua runner exists.
        if (lua_ == null)
        {
            return;
        }
        lua_.Restore(cache);
    }
}
