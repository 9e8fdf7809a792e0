/*
 * Wraps each map action's server call in a coroutine that yields a QuestWebOperator and then hands
 * back the typed response. Most methods go through RequestT, which records in LastRequestError
 * whether the call failed and invokes the response callback only on success. The event-point
 * request instead gives the caller the operator itself. The methods are virtual and can be
 * overridden.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>Map から外部への通信を担う</summary>
public class MapActionWebRequester
{
    /// <summary>
    /// Overwritten by every call that goes through RequestT, so it reflects only the latest such
    /// request; RequestEventPoint leaves it unchanged.
    /// </summary>
    public bool LastRequestError { get; set; }

    /// <summary>宝箱</summary>
    public virtual IEnumerator
    RequestTreasureBox(int actionPointUniqueId, Web.RequestQuestActionTreasureBox request,
        Action<Web.ResponseQuestActionTreasureBox> response, bool errorFollow = true)
    {
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, errorFollow);
    }

    /// <summary>マルチプレイ宝箱</summary>
    public virtual IEnumerator RequestMultiTreasureBox(int actionPointUniqueId, Web.RequestMultiQuestActionMultiTreasureBox request, Action<Web.ResponseMultiQuestActionMultiTreasureBox> response, bool errorFollow = true)
    {
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, errorFollow);
    }

    /// <summary>採取ポイント</summary>
    public virtual IEnumerator
    RequestGather(int actionPointUniqueId, Web.RequestQuestActionGather request,
        Action<Web.ResponseQuestActionGather> response, bool errorFollow = true)
    {
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, errorFollow);
    }

    /// <summary>ショップ</summary>
    public virtual IEnumerator
    RequestShop(int actionPointUniqueId, Web.RequestQuestActionShop request, Action<Web.ResponseQuestActionShop> response)
    {
        // Shop, enhance and blacksmith requests always pass errorFollow true, so their failures
        // use DisableUI error handling.
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, true);
    }

    /// <summary>錬成所</summary>
    public virtual IEnumerator
    RequestEnhance(int actionPointUniqueId, Web.RequestQuestActionEnhance request,
        Action<Web.ResponseQuestActionEnhance> response)
    {
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, true);
    }

    /// <summary>イベントポイント</summary>
    public virtual IEnumerator RequestEventPoint(int actionPointUniqueId, Web.RequestQuestEventPoint request, Action<QuestWebOperator<Web.ResponseQuestEventPoint>> ret)
    {
        // Errors are not recorded in LastRequestError here; the callback receives the operator
        // whether or not the call failed and must check it itself.
        var op = new QuestWebOperator<Web.ResponseQuestEventPoint>(request, QuestWebOperatorErrorFollow.DisableUI);
        yield return op;
        ret(op);
    }

    /// <summary>鍛冶屋</summary>
    public virtual IEnumerator
    RequestBlacksmith(int actionPointUniqueId, Web.RequestQuestActionBlacksmith request,
        Action<Web.ResponseQuestActionBlacksmith> response)
    {
        yield return RequestT(actionPointUniqueId, request, response, e => LastRequestError = e, true);
    }

    /// <summary>全クエスト共通更新</summary>
    public virtual IEnumerator RequestUpdate()
    {
        // Yields one frame and does nothing else.
        yield return null;
    }

    // リクエストの汎用メソッド
    protected IEnumerator
    RequestT<T, U>(int actionPointUniqueId, T request, Action<U> response, Action<bool> error, bool errorFollow)
        where T : WebOperator.RequestMessage
        where U : class, new()
    {
        // errorFollow picks the operator's error handling: true gives DisableUI, false gives
        // Unexpected.
        var webOperator =
            new QuestWebOperator<U>(request, errorFollow ? QuestWebOperatorErrorFollow.DisableUI : QuestWebOperatorErrorFollow.Unexpected);

        yield return webOperator;
        // The error flag is reported before the early exit, so a failure still reaches the error
        // callback while the response callback is skipped.
        error(webOperator.Error);
        if (webOperator.Error) yield break;
        if (response != null) response(webOperator.Success);
    }
}
