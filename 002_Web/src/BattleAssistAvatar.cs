/*
 * Support character that picks an assist command meeting its turn conditions and usage limit. It
 * then plays the command through its model and counts each use per command id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BattleAssistAvatar<T> where T : IBattleAvatarModel<T>
{
	public BattleAssistCharacterData Data { get; private set; }

	public IBattleAssistModel<T> Model { get; private set; }

	public BattleAssistAvatar(BattleAssistCharacterData data, IBattleAssistModel<T> model)
	{
		Data = data;
		Model = model;
	}

	public BattleCommandData<AssistCommandData> GetSatisfiedCommand(TurnInfo<T> turn, XorShift random)
	{
		// Commands still under their limit whose conditions hold this turn; the method returns
		// null if there are none.
		List<BattleCommandData<AssistCommandData>> list = Data.AssistCommands.Where((BattleCommandData<AssistCommandData> s) => IsSatisfy(s.Data, turn)).ToList();
		if (list.IsNullOrEmpty())
		{
			return null;
		}
		// Each candidate rolls its rate percent in list order on the shared generator; among the
		// winners, all ties at the highest priority are kept and one is drawn at random.
		return list.Where((BattleCommandData<AssistCommandData> x) => random.CoinToss(x.Data.AssistData.RatePercent)).ToList().FindMaxAll((BattleCommandData<AssistCommandData> x) => x.Data.AssistData.Priority).RandomOrDefault(random);
	}

	private bool IsSatisfy(AssistCommandData command, TurnInfo<T> turn)
	{
		int valueOrDefault = Data.AssistCommandCount.GetValueOrDefault(command.Id);
		int countLimit = command.AssistData.CountLimit;
		// A limit of 0 or less means unlimited; a limit of 2 with 2 uses is rejected.
		return (countLimit <= 0 || valueOrDefault < countLimit) && command.IsSatisfy(turn);
	}

	public IEnumerator WaitForAssist(BattleCommandData assist)
	{
		// The use is counted before the model plays the command.
		Data.AssistCommandCount[assist.Data.Id] = Data.AssistCommandCount.GetValueOrDefault(assist.Data.Id) + 1;
		yield return Model.WaitForAssistCommand(Data, assist);
	}
}
