/*
 * Ally avatar. It chooses targets through the ruler's TargetAI using both teams' lists. Skills
 * cost SP scaled by the ChangeNeedSp ability rate, while specials cost unscaled special mana.
 * Non-basic commands pay these costs in OnAction, and each ordinary hit adds to the ruler's combo
 * count. The Condition getter keeps Death and Health consistent with whether the avatar still has
 * HP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommandType = CommandProperty.CommandType;

/// <summary>アバター</summary>
public class BattleYaorozuAvatar<T> : BattleAvatar<T> where T : IBattleAvatarModel<T>
{
	private Boolean isTargetable_ = true;

	public BattleYaorozuAvatar(BattleRuler<T> ruler, BattleCharacterData data, T model) : base(ruler, data, model)
	{
	}

	/// <summary>装備している憑依弾</summary>
	public HimegamiCommand HimegamiCommand { get; set; }

	/// <summary>憑依弾を所持しているか</summary>
	public bool IsSetHimegami { get { return (this.HimegamiCommand != null); } }

	/// <summary>スキルを封じられているか</summary>
	public bool IsSealedSkill { get { return !this.Data.AbnormalControl.IsEnableSkill; } }

	/// <summary>ノブレスを封じられているか</summary>
	public bool IsSealedSpecial { get { return !this.Data.AbnormalControl.IsEnableSpecial; } }



	#region BattleAvatarImplement
	/// <summary>コマンドの使用対象になれるか判断し取得する</summary>
	/// <returns>使用対象になれるキャラクターリスト</returns>
	public override List<BattleAvatar<T>> GetTargetFrom(CommandData command, List<BattleAvatar<T>>historyTargetList)
	{
		// Enemies, allies and the currently chosen ally and enemy targets are all taken from the
		// ruler relative to this avatar's team, then passed to TargetAI.
		var infoList = this.ruler_.GetIEnemies(this.Team);
		var sameList = this.ruler_.GetAllies(this.Team);
		var targetAlly = this.ruler_.GetTargetAlly(this.Team);
		var targetEnemy = this.ruler_.GetTargetEnemy(this.Team);
		return this.ruler_.TargetAI.GetTargetFromForYaorozu(this, command, sameList, targetAlly, infoList, targetEnemy, historyTargetList).ToList();
	}

	/// <summary>コマンドを実行可能か判断する</summary>
	/// <returns>可否</returns>
	public override Boolean IsCommandActable(CommandData command)
	{
		// Basic commands need only IsActable. Skills need the scaled cost to be no more than Sp,
		// and specials need the raw NeedPoint to be no more than SpecialMana. Any other command
		// type is refused.
		if(!this.IsActable)	{ return false; }

		switch(command.CommandType) {
		case CommandType.Basic:
			return true;
		case CommandType.Skill:
			return (this.GetNeedPoint(command.NeedPoint) <= this.Sp);
		case CommandType.Special:
			return command.NeedPoint <= this.SpecialMana;
		}

		return false;
	}

	public override bool IsTargetable {
		get { return this.isTargetable_; }
		set { this.isTargetable_ = value; }
	}

	/// <summary>アクション</summary>
	/// <param name="command">コマンド</param>
	protected override void OnAction(CommandData command)
	{
		base.OnAction(command);

		// The costs charged here are the same amounts IsCommandActable checked, so an accepted
		// command never drives the gauge below zero from its own cost.
		if(command.CommandType == CommandType.Basic)	return;

		if(command.CommandType == CommandType.Special) {
			this.SpecialMana -= command.NeedPoint;
		} else {
			this.Sp -= GetNeedPoint(command.NeedPoint);
		}
	}
	#endregion

	public void ExecuteHimegamiCommand()
	{
	}

	protected override void OnDead(BattleHitInfo<T> hitInfo)
	{
		base.OnDead(hitInfo);

		AudioManager.PlayVoice(this.Data.MasterData.id_, Voice.BattleDeath, 6 );
		this.Condition = BattleCharacterProperty.Condition.Death;
	}

	public int GetNeedPoint(int needPoint)
	{
		// Cost is needPoint × (1 + rate), rounded. For 20 with rate 0.25 that is 25, and with rate
		// -0.1 it is 18. RoundToInt rounds halves to even, so 10 × 1.25 = 12.5 gives 12.
		return Mathf.RoundToInt(needPoint * (1f + Data.AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.ChangeNeedSp)));
	}

	public override void OnExecuteHit(BattleHitInfo<T> hitInfo)
	{
		// Unordinary hits add no combo. Command hits whose effect type counts hits independently
		// add the command's HitNum; other hits add 1, unless their effect type is excluded from
		// combos.
		if(hitInfo.IsUnordinaryHit) {
			return;
		}

		var hitCount = 1;
		if(hitInfo.IsCommandHit && CommandProperty.IndependHitNum(hitInfo.CommandEffectType)) {
			hitCount = hitInfo.CommandData.HitNum;
		}

		if(!CommandProperty.DontAddCombo(hitInfo.CommandEffectType)) {
			ruler_.AddCombo(hitCount);
		}
	}

	#region BattleAvatar<T> のオーバーライド

	/// <summary>現在の状態</summary>
	public override BattleCharacterProperty.Condition Condition {
		get {
			// Reading Condition fixes the stored status. Death with HP left becomes Health, and
			// Health with no HP becomes Death; Asphyxial and other states are returned as stored.
			if(this.HasHp && this.Status.Condition == BattleCharacterProperty.Condition.Death) {
				this.Status.Condition = BattleCharacterProperty.Condition.Health;
			}

			if(!this.HasHp && this.Status.Condition == BattleCharacterProperty.Condition.Health) {
				this.Status.Condition = BattleCharacterProperty.Condition.Death;
			}

			return this.Status.Condition;
		}
	}

	#endregion

	public void RecoverByCombo(ComboMana mana)
	{
		// The gain is floored after applying the gauge speed rate. For specialMana_ 10, a rate of
		// 0.5 gives 15 and a rate of 0.25 gives floor(12.5) = 12.
		this.SpecialMana += Mathf.FloorToInt(mana.specialMana_ * ( 1f + this.Data.GraceMatching.SpecialGaugeSpeedRate ));
	}
}
