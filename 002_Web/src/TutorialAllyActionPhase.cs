/*
 * Ally action phase for the tutorial. Commands pass only while the tutorial manager allows them.
 * Input stays blocked except while the ally wait and the tutorial battle script run together.
 */
using System;
using System.Collections;

using UniRx;

public class TutorialAllyActionPhase<T> : AllyActionPhase<T> where T : IBattleAvatarModel<T>
{
	public TutorialAllyActionPhase() : base()
	{
	}

	public override void RequestAction(BattleAvatar<T> avatar, BattleCommandData command)
	{
		if (BattleTutorialManager.IsCommandInputEnable)
		{
			base.RequestAction(avatar, command);
		}
	}

	protected override IEnumerator WaitForAllAction(TurnInfo<T> turnInfo)
	{
		bool isFinished = false;
		Observable.FromCoroutine(_ => base.WaitForAllAction(turnInfo))
				.Subscribe(_ => { }, () => isFinished = true);

		bool luaFinished = false;
		var action = new TutorialBattleMapAction("Tutorial/TutorialBattle");
		Observable.FromCoroutine(_ => action.Play())
				.Subscribe(_ => { }, () => luaFinished = true);

		// Input opens one frame after both coroutines are subscribed, and unblocking also clears
		// every enable flag.
		yield return null;

		BattleTutorialManager.SetInputBlock(false);

		yield return new UnityEngine.WaitUntil(() => luaFinished && isFinished);
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		BattleTutorialManager.SetInputBlock(true);
		yield return base.Execute(turnInfo);
		// Blocks input again once the base phase completes.
		BattleTutorialManager.SetInputBlock(true);
	}
}
