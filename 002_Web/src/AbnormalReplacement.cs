/*
 * Records, for each attacker and command pair, which avatar an attack is redirected to, and spawns
 * marker objects from the state's bullet effect under the original target. SetupMarker resolves
 * its target through GetActualTarget, so repeated calls for the same pair reuse the first target
 * recorded. ClearMarker waits until no marker is active, destroys each marker and empties both
 * lists so the next round starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Pairs an attacker and a command with the replacement target recorded first for them.
/// </summary>
internal class MaerkerTargetInfo
{
	public MaerkerTargetInfo(BattleAvatar<BattleAvatarModel> attacker, CommandData command, BattleAvatar<BattleAvatarModel> target)
	{
		attacker_ = attacker;
		command_ = command;
		replaceTarget_ = target;
	}

	public BattleAvatar<BattleAvatarModel> attacker_;

	public CommandData command_;

	public BattleAvatar<BattleAvatarModel> replaceTarget_;
}

/// <summary>
/// かばう効果
/// </summary>
public class AbnormalReplacement : AbnormalStateTurn<AbnormalReplacement>
{
	List<MaerkerTargetInfo> replaceInfo_;

	private List<AbnormalReplacementMarkerController> markers_ = new List<AbnormalReplacementMarkerController>();

	public AbnormalReplacement(AbnormalStateData data, int turn) : base(data, turn)
	{
		replaceInfo_ = new List<MaerkerTargetInfo>();
	}

	public AbnormalReplacementMarkerController SetupMarker(BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> beforeTarget, BattleAvatar<BattleAvatarModel> afterTarget, CommandData command)
	{
		afterTarget = GetActualTarget(attacker, afterTarget, command);
		// The marker is parented under the original target's abnormal bullet holder and pointed at
		// the resolved target.
		var amc = GameObject.Instantiate(Data.BulletEffect, beforeTarget.Model.AbnormalBulletHolder.transform, false).AddComponent<AbnormalReplacementMarkerController>();
		amc.gameObject.name = "Replacement Marker";
		markers_.Add(amc);
		amc.SetTarget(afterTarget);
		return amc;
	}

	BattleAvatar<BattleAvatarModel> GetActualTarget(BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> target, CommandData command)
	{
		// The first pair wins: a later call with a different target still gets the stored one.
		MaerkerTargetInfo info = replaceInfo_.FirstOrDefault(x => x.attacker_ == attacker && x.command_ == command);
		if (info != null)
		{
			return info.replaceTarget_;
		}
		replaceInfo_.Add(new MaerkerTargetInfo(attacker, command, target));
		return target;
	}

	public bool HasMarkerEffect()
	{
		return markers_.Any(m => m.gameObject.activeSelf);
	}

	public IEnumerator ClearMarker()
	{
		yield return new WaitWhile(() =>
		{
			return HasMarkerEffect();
		});

		foreach (var m in markers_)
		{
			if (m.gameObject.activeSelf)
			{
				yield return new WaitWhile(() =>
				{
					return m.gameObject.activeSelf;
				});
			}
			// A marker is destroyed only after its object has gone inactive.
			GameObject.Destroy(m.gameObject);
		}
		// Clearing replaceInfo_ lets the next SetupMarker record a new target for the same
		// attacker and command.
		replaceInfo_.Clear();
		markers_.Clear();
	}
}
