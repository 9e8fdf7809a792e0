/*
 * Implements the quiz where each player answers every question by picking a choice and confirming
 * it, then sends all picks to the room at once. It then waits for every player's answers and
 * reports Correct only when all of them match the master answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorneRel;
using UniRx;

/// <summary>
/// 簡単な選択肢を表現してサーバー送付するためのクイズ
/// </summary>
public partial class MapQuizTotalSelect : MapQuizImpl
{
    /// <summary>
    /// 全問に回答して送り、全員の回答が揃ったら正誤を判定する（全員の全回答が正解で Correct）
    /// </summary>
    public override IEnumerator WaitForAnswer(QuizStandbyRoomRefer refer, QuizMasterData quiz, Action<MapQuiz.QuizResult> onResult)
    {
        var disconnect = new Ref<bool>(false);
        var selected = new Ref<MapMultiQuizAnswerData>();
        var answers = new Ref<MapMultiQuizAnswerData[]>();
        // Any other player's disconnect sets the flag, which ends the selection and the waiting
        // loop early; the subscription is disposed before the result is judged.
        using (MultiController.OnOtherPlayerDisconnectedAsObservable().Subscribe(_ => disconnect.Set(true)))
        {
            yield return WaitForSelectAnswer(quiz, Enumerable.Range(0, quiz.questions_.Length).ToList(), selected, disconnect);
            // Nothing is sent after a disconnect, since selected is never filled in that case.
            if (!disconnect) { MultiController.SendQuizAnswer(refer.RoomId, selected); }
            yield return WaitForOtherPlayersAnswer(refer, _ => { }, disconnect, answers);
        }
        if (disconnect) { onResult(MapQuiz.QuizResult.Disconnected); yield break; }
        // Stored answers are one-based, so a master answer of 3 means the third choice; an empty
        // answers array makes All true and gives Correct.
        var correct = answers.Get().All(a => a.answers_.All(x => quiz.answers_[x.no_] == x.answer_));
        onResult(correct ? MapQuiz.QuizResult.Correct : MapQuiz.QuizResult.InCorrect);
    }

    /// <summary>
    /// 質問に回答するモード
    /// </summary>
    /// <param name="quiz">クイズのマスター</param>
    /// <param name="answerNoList">質問番号リスト</param>
    /// <param name="selected"></param>
    /// <param name="disconnect"></param>
    /// <returns></returns>
    private IEnumerator WaitForSelectAnswer(
        QuizMasterData quiz, List<int> answerNoList, Ref<MapMultiQuizAnswerData> selected, Ref<bool> disconnect)
    {
        var ret = new MapMultiQuizAnswerData(MultiController.PlayerId);

        foreach (var answerNo in answerNoList)
        {
            // The choices are joined with slashes into the single string the choice message takes.
            var choice = string.Join("/", quiz.choiceList_[answerNo].choices_);
            var isAnswer = false;
            while (!isAnswer)
            {
                // Reset on each retry, so a declined confirmation asks the same question again.
                var choiceIndex = 0;
                // 選択肢を表示する
                yield return Message.ShowTextChoiceMessage(
                    quiz.questions_[answerNo], choice, index => { choiceIndex = index; }, characterName: string.Empty,
                    exitPredicate: () => RefEx.Get<bool>(disconnect));
                if (disconnect) yield break;

                // 選んだ文章を表示して確認する
                var answerMessage = "MultiQuizCheckAnswer".ToMixed(quiz.choiceList_[answerNo].choices_[choiceIndex]);
                yield return Message.ShowWordChoiceMessage(
                    answerMessage, "はい/いいえ",
                    index =>
                    {
                        // Only the first option, はい, records the answer; any other index leaves
                        // isAnswer false and repeats the question.
                        if (index == 0)
                        {
                            // Stored one-based: choice index 0 is saved as 1.
                            ret.answers_.Add(new MapMultiQuizAnswerData.Answer(answerNo, choiceIndex + 1));
                            isAnswer = true;
                        }
                    },
                    characterName: string.Empty,
                    exitPredicate: () => RefEx.Get<bool>(disconnect)
                );
                if (disconnect) yield break;
            }
            if (disconnect) yield break;
        }
        // Reached only when every question has been confirmed without a disconnect.
        selected.Set(ret);
    }
}
