/*
 * Plays an assist command on screen: a cut-in, then each sub-command's bullets in turn, with hits
 * resolved as they land. Targets for each sub-command come from the target AI given the earlier
 * targets, and the next sub-command waits until every bullet effect is gone. On a hit, a
 * replacement abnormal may send the effect to another avatar after a marker flight, and success is
 * rolled before the command runs or a miss is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleAssistModel : MonoBehaviour, IBattleAssistModel<BattleAvatarModel>
{
	private const int voiceLayer_ = 1;

	private BattleModelBulletEffectHolder cachedBulletHolder_;

	/// <summary>
	/// Created lazily under this transform, in the bullet sort layer, on first use.
	/// </summary>
	private BattleModelBulletEffectHolder BulletHolder => cachedBulletHolder_ ?? (cachedBulletHolder_ = BattleModelSort.NewObject<BattleModelBulletEffectHolder>("BulletHolder", ((Component)this).transform, BattleModelSort.Order.Bullet));

	protected virtual IEnumerator PlayCutin(BattleAssistCharacterData owner, BattleCommandData command)
	{
		AudioManager.PlaySe(Se.SSpecialcutin, 1);
		AudioManager.PlayAssistVoice(owner.CharaData.MasterData.Id, AssistVoice.BattleCutin, voiceLayer_);
		yield return ((MonoBehaviour)this).StartCoroutine(BattleHud.WaitForPlayAssistCutinOrSkip(owner.CharaData.MasterData.Id, command.Data));
	}

	public IEnumerator WaitForAssistCommand(BattleAssistCharacterData owner, BattleCommandData command)
	{
		if (command == null)
		{
			yield break;
		}
		yield return PlayCutin(owner, command);
		List<BattleAvatar<BattleAvatarModel>> historyTargetList = new List<BattleAvatar<BattleAvatarModel>>();
		foreach (BattleCommandData cmd in command.GetAllCommands(true))
		{
			List<BattleAvatar<BattleAvatarModel>> targets = Battle.GetRuler().TargetAI.GetTargetForYaorozu(Battle.GetRuler(), null, cmd.Data, historyTargetList).ToList();
			yield return BulletHolder.GenerateBullets(targets, cmd, OnBulletHit);
			if (!CommandProperty.DontAddCombo(cmd.Data.EffectType))
			{
				historyTargetList = targets ?? new List<BattleAvatar<BattleAvatarModel>>();
			}
			yield return new WaitWhile(() => BulletHolder.HasBulletEffect);
		}
	}

	private IEnumerator WaitForOnBulletHit(BattleAvatar<BattleAvatarModel> beforeTarget, BattleCommandData command, Vector3 hitPoint)
	{
		BattleAvatar<BattleAvatarModel> afterTarget = beforeTarget;
		AbnormalReplacementMarkerController controller = AbnormalStateExecutor.Setup(null, beforeTarget, command.Data);
		if (controller != null)
		{
			afterTarget = controller.Target;
			// Keeps the hit point's offset from the model when moving it to the new target.
			hitPoint = hitPoint - ((Component)beforeTarget.Model).transform.position + ((Component)afterTarget.Model).transform.position;
			yield return controller.WaitForMoveBullet(beforeTarget);
		}
		// Success is checked against the original target's data, while the command runs on the
		// redirected target.
		bool success = BattleCalculator.CalcCommandSuccess(null, beforeTarget.Data, command.Data);
		if (success)
		{
			BattleRuler<BattleAvatarModel> ruler = Battle.GetRuler();
			ruler.CommandExecuter.Exec(null, afterTarget, command, hitPoint, ruler.GetCommandOption(null));
		}
		else if (command.EffectData.HasMissEffect)
		{
			BattleHud.SpawnMissText(hitPoint);
		}
	}

	private void OnBulletHit(BattleAvatar<BattleAvatarModel> target, BattleCommandData command, Vector3 hitPoint)
	{
		((MonoBehaviour)this).StartCoroutine(WaitForOnBulletHit(target, command, hitPoint));
	}
}
