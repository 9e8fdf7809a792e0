/*
 * Runs the battle's dialogs as coroutines on a single scene instance: the result dialog, an escape
 * confirmation, the pause dialog and the continue offer. The static entry points check IsValid
 * first and do nothing when it fails; the continue entry also reports false in that case. The
 * continue flow asks the player, confirms a refusal, checks the spirit ball balance and offers a
 * purchase when it is short. It then sends a continue request and, if that succeeds, deducts the
 * cost locally.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using starling;
using UniRx;
using Web;
using Coroutine = System.Collections.IEnumerator;


public class BattleDialogManager : SingletonBehaviour<BattleDialogManager>
{
	readonly CachedComponentFinder<BattleResultDialog> cachedResultDialog_ = new CachedComponentFinder<BattleResultDialog>("Result");
	readonly CachedComponentFinder<BattlePauseDialog> cachedPauseDialog_ = new CachedComponentFinder<BattlePauseDialog>("Pause");

	BattleResultDialog CachedResultDialog { get { return cachedResultDialog_.GetComponentInChildren(transform); } }
	BattlePauseDialog CachedPauseDialog { get { return cachedPauseDialog_.GetComponentInChildren(transform); } }

	public Coroutine WaitForShowResultDialog(BattleResult result)
	{
		yield return CachedResultDialog.Execute(result);
	}

	#region Static Method

	public static void OpenEscapeDialogOrSkip()
	{
		if(!IsValid) return;
		Instance.OpenEscapeDialog();
	}
	void OpenEscapeDialog()
	{
		StartCoroutine(OpenEscapeUntilClose());
	}

	Coroutine OpenEscapeUntilClose()
	{
		// コルーチンを停止して中の処理が走らないように
		float lastScale = Time.timeScale;
		// The earlier scale is saved instead of assumed to be 1, so the battle resumes at its
		// previous speed once the dialog coroutine ends.
		Time.timeScale = 0;
		var escapeMessage = MixedTextMasterData.GetValue("QuestBattleEscapeDialogMsg");
		yield return TopDialogManager.Instance.ShowYesNo("逃走", escapeMessage, (r) =>
				{
					// Escape runs only on a Yes answer, and only if Battle.Available is still true
					// when the callback runs.
					if(r == (int)CommonDialog.ResponseType.Yes && Battle.Available)
					{
						Battle.Instance.Ruler.Escape();
					}
				});
		Time.timeScale = lastScale;
	}


	public static void OpenPauseDialogOrSkip()
	{
		if (!IsValid) return;
		Instance.OpenPauseDialog();
	}
	void OpenPauseDialog()
	{
		StartCoroutine(OpenPauseUntilClose());
	}

	Coroutine OpenPauseUntilClose()
	{
		yield return CachedPauseDialog.WaitForOpen2Close();
	}


	public static Coroutine WaitForOpenContinueDialogOrSkip(Ref<bool> willContitune)
	{
		if (!IsValid)
		{
			// Reporting false lets the caller treat a missing manager as a refusal to continue.
			willContitune.Set(false);
			yield break;
		}
		yield return Instance.WaitForOpenContinueDialog(willContitune);
	}
	Coroutine WaitForOpenContinueDialog(Ref<bool> willContinue)
	{
		// コンティニュー許可？
		var game = Battle.GetGameData();
		var cost = SpiritBallCostMasterDataBundle.Load().FirstOrDefault(x => x.type_ == MenuProperty.NeedSpiritBall.Continue);
		// With no game data or no continue cost row, continuing is refused without showing
		// anything.
		if(game == null || cost == null)
		{
			willContinue.Set(false);
			yield break;
		}

		// 霊玉投げて飛ばす方式
		var player = Singleton<LoadUserData>.Instance.Data.Player;
		willContinue.Set(true);
		// Each pass shows the offer. A refusal is confirmed, a Yes with enough balls exits, and a
		// Yes without enough shows the shortage and purchase dialogs, then loops to check the
		// balance again.
		while(willContinue)
		{
			yield return TopDialogManager.Instance.ShowYesNo(
					"BattleContinueDialogTitle".ToMixed(),
					"BattleContinueMsg".ToMixed(cost.value_, $"{player.AllSpiritBall:#,0}"),
					(a) => { willContinue.Set(a == (int)CommonDialog.ResponseType.Yes); });

			if(!willContinue)
			{
				// The mapping is inverted here: Yes confirms giving up and clears the flag, and
				// any other answer shows the offer again.
				yield return TopDialogManager.Instance.ShowYesNo(
						"BattleContinueConfirmTitle".ToMixed(),
						"BattleContinueConfirmMsg".ToMixed(),
						(a) => { willContinue.Set(a != (int)CommonDialog.ResponseType.Yes); });
			}
			else if(player.AllSpiritBall >= cost.value_)
			{
				break;
			}
			else
			{
				yield return TopDialogManager.Instance.ShowOk(
						"BattleContinueShortageDialogTitle".ToMixed(),
						"BattleContinueShortageDialogMsg".ToMixed());
				yield return SpiritBallPurchaseDialog.WaitForShowDialogOrSkip();
			}
		}

		// コンティニュー通信
		if(willContinue)
		{
			// The server's result overwrites the flag, so the cost is only deducted on success.
			yield return Battle.GetGameData().ContinueRequest(r => willContinue.Set(r));

			if(willContinue)
			{
				// Free balls are spent first. For example, with a cost of 5 and 3 free balls, paid
				// balls drop by 2 and free balls drop by 3 to 0.
				if(player.FreeSpiritBall >= cost.value_)
				{
					player.AddFreeSpiritBall(-cost.value_);
				}
				else
				{
					player.AddValueSpiritBall(-(cost.value_ - player.FreeSpiritBall));
					player.AddFreeSpiritBall(-player.FreeSpiritBall);
				}
			}
		}
	}
	#endregion
}
