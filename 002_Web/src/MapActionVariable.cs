/*
 * Holds the completion flag, a variable set and the linked action-point IDs of one map action, and
 * mirrors changes to other players in a multiplayer map. Instances come from the factory methods
 * or from a cache restore. When the constructor is called with sharing on, it subscribes to the
 * variable set. Each value set is then forwarded to the host, but only while the map is connected
 * and the action's first action point is of the shared type. Solve marks the action cleared and
 * reports the solve to the room for the local player's own shared actions; on the first clear it
 * also requests a local save and queues an event-point request.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>現在の Quest Action に結びつく変数</summary>
[System.Serializable]
public class MapActionVariable
{

    /// <summary>
    /// Serialized so the clear state is kept with the object; IsClear only reads and writes this
    /// field.
    /// </summary>
    [SerializeField] private bool isClear_;
    private readonly VariableData variables_;
    /// <summary>
    /// Not readonly, because the in-place Restore swaps in a new set built from the cache.
    /// </summary>
    private HashSet<int> apIds_ = new HashSet<int>();
    /// <summary>
    /// Master data of the first linked action point, filled lazily by IsMultiShareType and then
    /// kept for later calls.
    /// </summary>
    private ActionPointMasterData masterDataCache_;

    /// <summary>Quest Action に紐づかない場合の変数生成のためのコンストラクタ</summary>
    private MapActionVariable() : this(-1, new VariableData(), false) { }

    /// <summary>それ以外の場合はこのコンストラクタ</summary>
    /// <param name="uniqId"></param>
    /// <param name="variable"></param>
    /// <param name="share"></param>
    private MapActionVariable(int uniqId, VariableData variable, bool share = true)
    {
        UniqId = uniqId;
        variables_ = variable;
        // With share false, as in the non-AP constructor, no subscription is made, so values set
        // on that instance are never sent; its UniqId of -1 would also fail the filter in
        // SetVariableCallback.
        if (share)
        {
            SetVariableCallback(this, Variables);
        }
    }

    /// <summary>Map Action が保有するユニークID</summary>
    public int UniqId { get; private set; }

    /// <summary>アクション完了済みかどうか</summary>
    public bool IsClear
    {
        get { return isClear_; }
        private set { isClear_ = value; }
    }

    /// <summary>このアクションに結びついているアクションポイントのユニークIDリスト</summary>
    public IEnumerable<int> ActionPointUniqueIDs { get { return apIds_; } }

    /// <summary>Map Action が保有する変数情報</summary>
    public VariableData Variables { get { return variables_; } }

    /// <summary>アクションポイントのユニークID を注入</summary>
    /// <param name="value"></param>
    public void AddApUniqId(int value)
    {
        apIds_.Add(value);
    }
    public void AddApUniqId(IEnumerable<int> idList)
    {
        // UnionWith drops duplicates, so restoring the same IDs twice leaves one copy of
        // each.
        apIds_.UnionWith(idList);
    }

    /// <summary>アクションポイントのユニークID を排除</summary>
    public bool RemoveApUniqId(int uniqId)
    {
        // Removing an absent ID changes nothing; the result tells whether any linked action point
        // is left, e.g. removing 5 from {5} returns false.
        apIds_.Remove(uniqId);
        return apIds_.HasAny();
    }

    /// <summary>指定のアクションポイントが、このアクションに結びついているかを調べる</summary>
    /// <param name="apUniqId"></param>
    /// <returns></returns>
    public bool ContainsAp(int apUniqId)
    {
        return apIds_.Contains(apUniqId);
    }

    /// <summary>
    /// サーバーに報告する
    /// </summary>
    /// <param name="isMine">相手からの同期か、自身が行ったアクションか</param>
    /// <param name="apUniqId">アクションポイント唯一のID</param>
    /// <returns>今回新たにクリアしたか</returns>
    public bool Solve(bool isMine, int apUniqId)
    {
        // The previous state decides the return value and gates the save and event-point steps, so
        // only the first Solve on an uncleared action does them.
        var isPrevClear = IsClear;
        IsClear = true;
        // The solve is sent even when the action was already clear, but only for the local
        // player's own action (isMine) with a valid AP ID, a connected multiplayer map and a
        // shared-type action, so solves received from others are not sent back out.
        if (isMine && MapBody.Available &&
            ActionPointDataHolder.IsValidUniqId(apUniqId) &&
            MapBody.IsMultiConnect && IsMultiShareType())
        {
            MapBody.GetMultiController().SendMapActionSolve(apUniqId);
        }
        if (!isPrevClear)
        {
            MapBody.RequestLocalSave();

            var gameData = MapBody.GetGameData();
            // No event-point request is queued when game data or the action-point manager is not
            // ready or the AP ID has no data; the local save has already been requested by then.
            if (gameData != null && ActionPointManager.Initialized)
            {
                var ap = ActionPointManager.Instance.GetApData(apUniqId);
                if (ap != null)
                {
                    EventPointManage.Instance.Enqueue(
                        EventPointRequest.Create(
                            gameData.QuestData.MasterData.id_,
                            gameData.QuestData.InScheduleEventId,
                            ap.master_
                        )
                    );
                }
            }
        }
        return !isPrevClear;
    }

    /// <summary>アクションポイントに関連付いている変数インスタンスを作成するため場合のファクトリメソッド</summary>
    /// <param name="uniqId"></param>
    /// <returns></returns>
    public static MapActionVariable CreateApLocalVariable(int uniqId)
    {
        return new MapActionVariable(uniqId, new VariableData(), true);
    }

    /// <summary>アクションポイントに関連しない場合は、こちらで変数インスタンスを作成する</summary>
    /// <returns></returns>
    public static MapActionVariable CreateNonApLocalVariable()
    {
        return new MapActionVariable();
    }

    /// <summary>キャッシュから復帰させる</summary>
    /// <param name="cache"></param>
    /// <returns></returns>
    public static MapActionVariable Restore(MapActionVariableCacheData cache)
    {
        // Uses the sharing constructor, so the restored instance forwards variable changes like a
        // freshly created AP variable.
        var r = new MapActionVariable(cache.UniqId, VariableData.Restore(cache.Variables));
        r.IsClear = cache.IsClear;
        r.AddApUniqId(cache.ApUniqueIds);
        return r;
    }

    /// <summary>
    /// キャッシュから復帰させる。<c>variable</c>へ直接書き込むため、そのインスタンスは新しくデータがかき換えられる
    /// </summary>
    /// <param name="variable"></param>
    /// <param name="cache"></param>
    /// <returns></returns>
    public static bool Restore(MapActionVariable variable, MapActionVariableCacheData cache)
    {
        // A cache for a different action is rejected and the instance is left as it was.
        if (variable == null || cache == null || variable.UniqId != cache.UniqId) return false;
        variable.IsClear = cache.IsClear;
        // The existing VariableData object is refilled rather than replaced, so the subscription
        // made in the constructor stays attached to it.
        variable.Variables.ReplaceBy(cache.Variables);
        variable.apIds_ = cache.ApUniqueIds.ToHashSet();
        return true;
    }

    /// <summary>変数が変更された際のコールバックを設定する</summary>
    /// <param name="mapActionVariable"></param>
    /// <param name="variables"></param>
    private static void SetVariableCallback(MapActionVariable mapActionVariable, VariableData variables)
    {
        // The filter drops values while the map is unavailable or not multi-connected, or when the
        // instance has a negative UniqId such as the -1 of a non-AP variable.
        var observable = variables
            .OnValueSetAsObservable()
            .Where(_ => MapBody.Available && mapActionVariable.UniqId >= 0 && MapBody.IsMultiConnect);
        observable.Subscribe(param =>
        {
            // The shared-type check runs for each value, so action points linked after
            // construction still count.
            if (mapActionVariable.IsMultiShareType())
            {
                MapBody.GetMultiController().SendSetVariableRequest2Host(
                    mapActionVariable.UniqId, param);
            }
        });
    }

    // 共有型かどうか
    private bool IsMultiShareType()
    {
        // With no linked action points the action is never treated as shared.
        if (ActionPointUniqueIDs.IsNullOrEmpty()) return false;
        // While the lookup finds no data the cache stays null, and the lookup is repeated on the
        // next call.
        if (masterDataCache_ == null)
        {
            var apUniqIds = ActionPointUniqueIDs.First();
            SingletonBehaviour<ActionPointManager>.Instance.GetApData(apUniqIds)
                .N(apPair => masterDataCache_ = apPair.master_);
        }
        return masterDataCache_ != null && masterDataCache_.IsMultiShareType();
    }
}
