/*
 * Runs a community quiz in which every player in a multiplayer room votes and the room's combined
 * answer decides the result. WaitForVoteAnswer asks for a choice and a confirmation until the
 * player accepts or a disconnect occurs. WaitForAnswer then sends the vote, waits for the others,
 * and scores the collected answers with GetGroupAnswer. A disconnect from another player is
 * watched for the whole exchange and turns the result into Disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class MapQuizVote : MapQuizImpl
{
  IEnumerator WaitForVoteAnswer(string question, string[] choices, Ref<int> selected, Ref<bool> disconnected)
  {
    var choice = string.Join("/", choices);
    var isAnswer = false;
    while (!isAnswer)
    {
      // The loop repeats until the confirmation's first option is picked, and any other pick asks
      // the question again.
      var choiceIndex = 0;
      yield return Message.ShowTextChoiceMessage(
          question, choice,
          index => choiceIndex = index, string.Empty, 0.01f, () => disconnected.Get());
      if (disconnected)
      {
        yield break;
      }

      var answerMessage = string.Format(MixedTextMasterData.GetValue("MultiQuizCheckAnswer"), choices[choiceIndex]);
      yield return Message.ShowWordChoiceMessage(
          answerMessage, "はい/いいえ",
          (index) => {
            if (index == 0)
            {
              // Choices are stored one-based: picking the first choice stores 1.
              selected.Set(choiceIndex + 1);
              isAnswer = true;
            }
          },
          string.Empty, 0.01f, () => disconnected.Get());

      if (disconnected)
      {
        yield break;
      }
    }
  }

  /// <summary>
  /// Votes, sends the vote and waits for the room's votes; the majority choice (ties broken by the
  /// room-seeded weights) decides Correct or InCorrect, and a disconnect gives Disconnected.
  /// </summary>
  public override IEnumerator WaitForAnswer(QuizStandbyRoomRefer refer, QuizMasterData quiz, Action<MapQuiz.QuizResult> onResult)
  {
    var disconnect = new Ref<bool>();
    var selectedChoice = new Ref<int>();
    var answers = new Ref<MapMultiQuizAnswerData[]>();
    var choices = quiz.choiceList_[0].choices_;
    // Only the first disconnect event counts, and the subscription ends when the vote exchange
    // finishes.
    using (MultiController.OnOtherPlayerDisconnectedAsObservable().Take(1).Subscribe(_ => disconnect.Set(true)))
    {
      yield return WaitForVoteAnswer(quiz.questions_[0], choices, selectedChoice, disconnect);
      // The vote is sent only while connected, but the wait for the other answers still runs.
      if (!disconnect) { MultiController.SendQuizAnswer(refer.RoomId, Vote(MultiController.PlayerId, selectedChoice.Get())); }
      using (var req = new WaitInputIndicator.RequestImpl())
      {
        yield return WaitForOtherPlayersAnswer(refer, req.PlayerNumUpdate, disconnect, answers);
      }
    }
    if (disconnect) { onResult(MapQuiz.QuizResult.Disconnected); yield break; }

    Log.TimeMark("QuizType-Community");
    List<List<int>> userChoiceIndexList;
    // The room id seeds the tie-break, so every client in the room produces the same weights.
    var isCorrect = GetGroupAnswer(answers.Get(), choices.Length, (uint)refer.RoomId, out userChoiceIndexList) == quiz.answers_[0];
    if (isCorrect) { AudioManager.PlaySe(Se.SCorrectAnswer); }
    yield return Message.ShowTextChoiceResult(quiz.questions_[0], string.Join("/", choices), MultiController.PlayerId, userChoiceIndexList);
    onResult(isCorrect ? MapQuiz.QuizResult.Correct : MapQuiz.QuizResult.InCorrect);
  }

  static int GetGroupAnswer(MapMultiQuizAnswerData[] answers, int numOfChoise, uint seed, out List<List<int>> userChoiceIndexList)
  {
    // Four lists, indexed by zero-based choice, collect the ids of the players who picked each
    // choice for the result display.
    userChoiceIndexList = NorneRel.EnumerableEx.DeepRepeat(() => new List<int>(), 4)
                                             .ToList();
    var rand = new XorShift(seed);

    // 優先度付きランダマイズ
    var randIndex = Enumerable.Range(0, 4)
                              .Select(i => (1 << i) / 1025f)
                              .ToArray();
    // The weights are 1/1025, 2/1025, 4/1025 and 8/1025, and shuffling assigns them to player ids
    // 0 to 3. Their total of 15/1025 is below one vote, so they can only break ties. Because the
    // weights are distinct powers of two, two choices with equal counts and different voters never
    // score the same.
    ListEx.Shuffle(randIndex, rand);

    var votes = new float[numOfChoise];
    foreach (var answer in answers)
    {
      var answerIndex = answer.answers_[0].answer_ - 1;
      // If the shuffled weights were 8, 1, 4 and 2 over 1025, and players 0 and 2 chose 1 while
      // players 1 and 3 chose 2, the scores would be 2+12/1025 against 2+3/1025, and choice 1
      // would win. Sender ids must be 0 to 3 and answers 1 to numOfChoise.
      votes[answerIndex] += 1 + randIndex[answer.senderPlayerId_];
      userChoiceIndexList[answerIndex].Add(answer.senderPlayerId_);
    }
    // The index is converted back to the one-based form used by quiz.answers_.
    return votes.FindMaxIndex(x => x) + 1;
  }

  static MapMultiQuizAnswerData Vote(int playerId, int select)
  {
    // The vote carries a single Answer built from 0 and the one-based choice, and GetGroupAnswer
    // reads answer_ from this first entry.
    return new MapMultiQuizAnswerData(playerId) {
      answers_ = { new MapMultiQuizAnswerData.Answer(0, select) }
    };
  }
}
