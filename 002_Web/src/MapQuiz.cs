/*
 * Runs a multiplayer quiz for one action point and reports Correct, InCorrect or Disconnected.
 * WaitForTryingQuiz checks the map and the room connection, loads the quiz master and shows the
 * speaking character. It then delegates to the handler registered for the quiz type, keeping
 * IsTrying true while that handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数人用のクイズクラスを表現
/// </summary>
public class MapQuiz
{
    /// <summary>
    /// 解答結果を表現
    /// </summary>
    public enum QuizResult
    {
        /// <summary>
        /// 正解
        /// </summary>
        Correct,

        /// <summary>
        /// 不正解
        /// </summary>
        InCorrect,

        /// <summary>
        /// 正解不明。通信が出来なくなるなど。
        /// </summary>
        Disconnected
    }

    private bool isTrying_;
    /// <summary>
    /// Handlers keyed by quiz type; only TotalSelect and Vote are registered, so any other quiz
    /// type has no entry and the lookup at the end of WaitForTryingQuiz throws.
    /// </summary>
    private Dictionary<MapActionQuizType, MapQuizImpl> quizExecuter_ = new Dictionary<MapActionQuizType, MapQuizImpl>(NorneRel.EnumIntEqualityComparer<MapActionQuizTypeEqualityComparer, MapActionQuizType>.default_);

    /// <summary>
    /// 現在クイズ中かどうか
    /// </summary>
    public bool IsTrying { get { return isTrying_; } }

    /// <summary>
    /// マルチプレイのコントローラーを取得する
    /// </summary>
    protected MapMultiController MultiController { get { return MapBody.Available ? MapBody.GetMultiController() : null; } }

    /// <summary>
    /// デフォルトコンストラクタ
    /// </summary>
    public MapQuiz()
    {
        quizExecuter_[MapActionQuizType.TotalSelect] = new MapQuizTotalSelect();
        quizExecuter_[MapActionQuizType.Vote] = new MapQuizVote();

        isTrying_ = false;
    }

    /// <summary>
    /// クイズを実行し、解答結果を待つ
    /// </summary>
    /// <param name="charaId">対象となるキャラID</param>
    /// <param name="quizId">Quizテーブルのユニークなクイズを示すIndex</param>
    /// <param name="apLocalVariableUniqId"></param>
    /// <param name="onResult">結果を受け取るコールバック</param>
    /// <returns></returns>
    public IEnumerator WaitForTryingQuiz(
        int charaId, int quizId, int apLocalVariableUniqId, Action<QuizResult> onResult)
    {
        // When the map is unavailable the coroutine ends without calling onResult.
        if (!MapBody.Available) yield break;
        if (!MapMultiController.IsConnectInRoom)
        {
            // Not being in a room and a missing quiz master are both reported as Disconnected.
            onResult(QuizResult.Disconnected);
            yield break;
        }

        var quizMaster = QuizMasterData.Load(quizId);
        if (quizMaster == null)
        {
            onResult(QuizResult.Disconnected);
            yield break;
        }

        SingletonBehaviour<MapScenarioObjects>.Instance
            .ShowChara(charaId, MapTransition.Fade);

        try
        {
            // Set inside try so that the finally resets it even if the handler throws or the
            // coroutine is stopped early.
            isTrying_ = true;
            var refer = new QuizStandbyRoomRefer(MultiController.PlayerId, apLocalVariableUniqId);
            yield return quizExecuter_[quizMaster.quizType].WaitForAnswer(refer, quizMaster, onResult);
        }
        finally
        {
            isTrying_ = false;
        }
    }
}
