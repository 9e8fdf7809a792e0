using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class MapQuizVote : MapQuizImpl
{
  /// <summary>
  /// Loops until the player confirms a choice with the first option of the yes/no prompt; any other
  /// answer goes back to the choice list. Stores the 1-based choice in selected, or leaves it unset
  /// when disconnected.
  /// </summary>
  IEnumerator WaitForVoteAnswer(string question, string[] choices, Ref<int> selected, Ref<bool> disconnected)
  {
    var choice = string.Join("/", choices);
    var isAnswer = false;
    while (!isAnswer)
    {
      // Reset each round so a dismissed prompt falls back to the first choice.
      var choiceIndex = 0;
      yield return Message.ShowTextChoiceMessage(
          question, choice,
          index => choiceIndex = index, string.Empty, 0.01f, () => disconnected.Get());
      // The choice prompt ends early once disconnected reports true, so choiceIndex may not be a
      // real pick here.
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
              // Stored 1-based: the first choice becomes 1, matching the answer_ numbering used in
              // the votes.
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
  /// The busy scope stays open through voting, waiting, scoring and the result callback, and an
  /// early disconnect leaves it through the using block.
  /// </summary>
  public override IEnumerator WaitForAnswer(QuizStandbyRoomRefer refer, QuizMasterData quiz, Action<MapQuiz.QuizResult> onResult)
  {
    var disconnect = new Ref<bool>();
    // Only the first disconnect notice matters; it is latched into a flag that the prompts and
    // later steps poll.
    refer.DisconnectedObservable.Take(1).Subscribe(_ => disconnect.Set(true)).AddTo(this);
    using (refer.BeginBusy()) {
      var selectedChoice = new Ref<int>();
      var choices = quiz.answer_.Select(x => x.description_).ToArray();
      yield return WaitForVoteAnswer(quiz.quiz_, choices, selectedChoice, disconnect);

      if (disconnect) {
        yield break;
      }

      var req = new WaitInputIndicator.RequestImpl(
        MapInputManager.AnswerInputEnable,
        () => refer.AnswerCount,
        int.Parse(MapQuiz.GetData<NumMasterData>(NumMasterData.MAP_QUIZ_ANSWER_TIME_LIMIT, "VALUE")));
      using (req) {
        // Keeps the player count in the indicator current while it waits for answers.
        refer.PlayerNumObservable.Subscribe(x => req.PlayerNumUpdate(x)).AddTo(this);

        yield return new WaitInputIndicator(req).Initialized;
      }

      Log.TimeMark("QuizType-Community");

      var answers = new Ref<MapMultiQuizAnswerData[]>();
      var myVote = Vote(MapBody.GetMultiController().MultiAppInfo.MyId, selectedChoice.Get());
      // The local vote is appended after the received answers, so scoring sees every player's vote
      // including this one.
      yield return refer.GetAnswers((all, time) => answers.Set(all.Concat(new[] { myVote }).ToArray()), false);
      List<List<int>> userChoiceIndexList;
      // The map id seeds the tie-break, so every client running the same quiz produces the same
      // weights.
      GetGroupAnswer(answers.Get(), choices.Length, quiz.getMapId().HashSeed(), out userChoiceIndexList);

      // The right answer is the first entry whose answer_ text is non-empty; -1 when none is,
      // which makes the compared value 0 and never equals a confirmed choice.
      var rightAnswerIndex = quiz.answer_.FindIndex(x => !StringExtensions.IsNullOrEmpty(x.answer_));

      // isCorrect reflects only this client's own pick, yet it is used in every player's point
      // calculation below.
      var isCorrect = (rightAnswerIndex + 1) == selectedChoice.Get();

      var rewardIndex = 0;
      foreach (var answer in answers.Get()) {
        var point = 0;
        if ((long)answer.EncountId == quiz.getMapId())
        {
          if (answer.ContainsChoice(rightAnswerIndex + 1))
          {
            point = 30;
          }
        }
        else
        {
          var index = quiz.answer_.FindIndex(x => !StringExtensions.IsNullOrEmpty(x.answer_));
          // The key is built as map id, answer index and a running counter concatenated as text,
          // so each non-matching answer gets its own key.
          var mapId = "" + quiz.getMapId() + index + (rewardIndex++);
          var countList = new List<int>(answers.Get().Select(x => x.ContainsChoice(index + 1) ? 1 : 0));
          // Divided by the number of buckets, always 4, not by the number of voters.
          point = PlayerQuizMasterData.Create(mapId, quiz, countList).calcPoint(isCorrect, refer.Online) / userChoiceIndexList.Count;
        }
        // Adds the point to every player in the bucket indexed by the sender's player id.
        foreach (var id in userChoiceIndexList[answer.senderPlayerId_])
        {
          MultiUtility.GetPlayerFromId(refer.GetAppInfo().ProfileList, id).AddPoint(point);
        }
      }

      var points = refer.MulticastPointTable;
      var maxPoint = points.Select(x => x.point).Max();

      AudioManager.PlaySe(Se.SCorrectAnswer);

      onResult(new MapQuiz.QuizResult {
        hasAnswered = true,
        rewards_ = maxPoint < 0 || refer.Offline ? new List<MapQuiz.Reward> ()
          : ListEx.Create(MixedMasterData.MixedData<PointMasterData>(qd => qd.type_ == PointType.HostPlayerBattlePoint)
                                         .Where(x => points.All(y => y.point == x.value) || x.value == (points.All(y => y.point <0) ? maxPoint : 0)
                                                     && (!LocalSaveProxy.InstanceExists || !LocalSaveProxy.Instance.isNewbieMapShowProgress_ || x.value > 0))
                                         .Select(x => new MapQuiz.Reward {
                                           type_ = RewardType.Point,
                                           id_ = ((int)x.value).ToString()
                                         }))
                         .Concat(MixedMasterData.MixedData<ExpMasterData>(qm => ((EncountType)qm.type_).IsMultiMap())
                                        .Where(x=>  points.All(y => y.point == x.value) || x.value == (points.All(y => y.point <0) ? maxPoint : 0)
                                        && (!LocalSaveProxy.InstanceExists || !LocalSaveProxy.Instance.isNewbieMapShowProgress_ || x.value > 0))
                                         .Select(x => new MapQuiz.Reward {
                                           type_ = RewardType.Exp,
                                           id_ = ((int)x.value).ToString()
                                         }))
                         .ToList()
      });

      Log.TimeMark("QuizType-Community");
    }
  }

  /// <summary>
  /// Returns the winning 1-based choice; per-choice voter lists come out through
  /// userChoiceIndexList, and only the first of each sender's answers is counted.
  /// </summary>
  static int GetGroupAnswer(MapMultiQuizAnswerData[] answers, int numOfChoise, uint seed, out List<List<int>> userChoiceIndexList)
  {
    // Exactly 4 buckets; choice indexes and player ids are both assumed to be below 4.
    userChoiceIndexList = NorneRel.EnumerableEx.DeepRepeat(() => new List<int>(), 4)
                                             .ToList();
    var rand = new XorShift(seed);

    // 優先度付きランダマイズ
    var randIndex = Enumerable.Range(0, 4)
                              .Select(i => (1 << i) / 1025f)
                              .ToArray();
    ListEx.Shuffle(randIndex, rand);

    var votes = new float[numOfChoise];
    foreach (var answer in answers)
    {
      // Answers are 1-based; an answer of 0 would index -1 and throw.
      var answerIndex = answer.answers_[0].answer_ - 1;
      // senderPlayerId_ must be 0–3 to index the 4 weights.
      votes[answerIndex] += 1 + randIndex[answer.senderPlayerId_];
      userChoiceIndexList[answerIndex].Add(answer.senderPlayerId_);
    }
    return votes.FindMaxIndex(x => x) + 1;
  }

  static MapMultiQuizAnswerData Vote(int playerId, int select)
  {
    return new MapMultiQuizAnswerData(playerId) {
      answers_ = { new MapMultiQuizAnswerData.Answer(0, select) }
    };
  }
}
