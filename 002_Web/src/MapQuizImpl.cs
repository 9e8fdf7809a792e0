/*
 * Base for quiz handlers. A subclass implements WaitForAnswer and can use the shared helpers to
 * reach the message HUD and the multiplayer controller. The helpers also wait until every player
 * in a standby room has an answer stored in that room's quiz storage.
 */
using System;
using System.Collections;
using System.Linq;
using UniRx;
using NorneRel;
using UnityEngine;

public abstract class MapQuizImpl
{
    protected MapMessageHud Message { get { return SingletonBehaviour<MapMessageHud>.Instance; } }
    protected MapMultiController MultiController { get { return MapBody.GetMultiController(); } }

    public abstract IEnumerator
    WaitForAnswer(QuizStandbyRoomRefer refer, QuizMasterData quiz, Action<MapQuiz.QuizResult> onResult);

    /// <summary>
    /// 他プレイヤー達の解答を待つ
    /// </summary>
    /// <param name="refer">プレイヤーの取得対象となるPlayerId参照</param>
    /// <param name="onChangeRemain">残り人数が変化した時に呼ばれる</param>
    /// <param name="disconnected">Ref: 切断フラグ。`disconnected`を参照して、true になった場合、処理を打ちきる</param>
    /// <param name="answers">解答</param>
    /// <returns></returns>
    protected IEnumerator WaitForOtherPlayersAnswer(
        StandbyRoomRefer refer, Action<int> onChangeRemain,
        Ref<bool> disconnected, Ref<MapMultiQuizAnswerData[]> answers)
    {
        var storage = GetAnswerStorage(refer);
        // ReactiveProperty reports its current value on subscribe, so onChangeRemain first gets
        // PlayerNum and afterwards only changed counts.
        using (var remain = new ReactiveProperty<int>(refer.PlayerNum))
        using (remain.DistinctUntilChanged().Subscribe(onChangeRemain))
        {
            while (!disconnected)
            {
                var count = refer.GetPlayerIds().Count(x => storage.ContainsKey(x));
                // Counts room players whose answer is already stored; e.g. PlayerNum 3 with 2
                // answers gives 1, and extra entries cannot push the count below 0.
                remain.Value = Mathf.Max(0, refer.PlayerNum - count);
                if (remain.Value <= 0) break;

                yield return null;
            }
        }
        // Answers are popped even after a disconnect, which empties the room's storage either way.
        answers.Set(storage.PopAllDatas());
    }

    /// <summary>
    /// 解答の保存先を取得する
    /// </summary>
    /// <param name="refer">待機部屋の参照</param>
    /// <returns></returns>
    protected MultiRpcDataDictionary<int, MapMultiQuizAnswerData> GetAnswerStorage(StandbyRoomRefer refer)
    {
        return MultiController.Storage.QuizStorages.GetStorageOf(refer.RoomId).Answers;
    }
}
