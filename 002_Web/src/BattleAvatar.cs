/*
 * Abstract battle participant pairing a BattleCharacterData with a view model T. HP, SP, special
 * mana, hit amounts and the actable flag all live on Data, so these properties pass straight
 * through to it. Action spends the avatar's turn: it checks IsCommandActable, clears IsActable,
 * plays the model, stores the chase command, then lets a subclass charge costs in OnAction.
 * ExecuteHit sends damage through the ruler's CommandExecuter. SubHp detects the loss of HP and
 * runs Dead, which raises OnAvatarDead and stores the cleared abnormals for Reborn or
 * ContinueReborn to restore. Subclasses decide targeting, actability and targetability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommandType = CommandProperty.CommandType;
using EffectType = CommandProperty.EffectType;

public abstract class BattleAvatar<T> where T : IBattleAvatarModel<T>
{
	public readonly BattleRuler<T> ruler_;

	public BattleAvatar(BattleRuler<T> ruler, BattleCharacterData data, T model)
	{
		// Data and Model are assigned before Model.Initialize(this), so the model can read them
		// from the avatar during its setup.
		this.ruler_ = ruler;
		this.Data = data;
		this.Model = model;

		if(null != this.Model) {
			this.Model.Initialize(this);
		}

		// Abilities are set up from the data's own ability list. The hit counters below are reset
		// on Data itself, so anything sharing that Data sees the zeros.
		this.Data.AbilityController.Initialize(this.Data.AbilityDataList);

		this.HitInfoAmount = 0;
		this.PreviousHitInfoAmount = 0;

		this.Data.AbnormalControl.RegisterEffectHolder(this.Model.AbnormalEffectHolder.transform, this.Model.Transform);
	}

	#region 持続ダメージ
	/// <summary>受けたダメージ補正用の数値。今ターン</summary>
	public int HitInfoAmount {
		get { return this.Data.HitInfoAmount; }
		set { this.Data.HitInfoAmount = value; }
	}

	/// <summary>受けたダメージ補正用の数値。前ターン</summary>
	public int PreviousHitInfoAmount {
		get { return this.Data.PreviousHitInfoAmount; }
		set { this.Data.PreviousHitInfoAmount = value; }
	}


	#endregion

	#region Property

	/// <summary>キャラクター基本情報</summary>
	public BattleCharacterData Data { get; private set; }

	/// <summary>敵味方</summary>
	public BattleInfo.Team Team {
		get { return this.Data.Team; }
	}

	/// <summary>価値として持ちまわるステータス</summary>
	public BattleCharacterStatus Status {
		get { return this.Data.Status; }
	}

	/// <summary>AvatarのModel</summary>
	public T Model { get; private set; }

	/// <summary>Modelがアニメーション中か</summary>
	public bool IsAnimating { get { return this.Model.IsAnimating; } }

	/// <summary>死んでいるか</summary>
	public bool IsDead {
		get { return this.Condition == BattleCharacterProperty.Condition.Death; }
	}

	/// <summary>死んでいるか、または死にかけか</summary>
	public bool IsDeadOrAsphyxial {
		get { return BattleCharacterProperty.IsDeathOrAsphyxial(this.Condition); }
	}

	/// <summary>戦闘不能でないか</summary>
	public bool HasHp {
		// HasHp needs positive HP and no escape. An avatar with Hp 10 that has escaped counts as
		// having no HP, which also makes IsActable false.
		get { return 0 < Hp && !Data.IsEscape; }
	}

	/// <summary>HP</summary>
	public int Hp {
		get { return this.Data.Hp; }
		set { this.Data.Hp = value; }
	}

	/// <summary>SP</summary>
	public int Sp {
		get { return this.Data.Sp; }
		set { this.Data.Sp = value; }
	}

	/// <summary>ノブレス</summary>
	public int SpecialMana {
		get { return this.Data.SpecialMana; }
		set { this.Data.SpecialMana = value; }
	}

	public int MaxHp {
		get { return this.Data.MaxHp; }
	}

	public int MaxSp {
		get { return this.Data.MaxSp; }
	}

	public int MaxSpecialMana {
		get { return this.Data.MaxSpecialMana; }
	}

	/// <summary>行動できるか </summary>
	public bool IsActable {
		// The getter also requires HasHp, so setting true on an avatar with no HP still reads back
		// false.
		get { return this.Data.IsActable && HasHp; }
		set { this.Data.IsActable = value; }
	}

	/// <summary>追加コマンドがセットされているか</summary>
	public bool HasAdditionalCommand {
		get { return this.Data.AdditionalCommand != null; }
	}

	/// <summary>アバターが攻撃を受けた際に呼ばれるEvent</summary>
	public Action<BattleHitInfo<T>> OnAvatarHitRecieved {
		get; set;
	}

	/// <summary>アバターが死亡した際に呼ばれるEvent</summary>
	public Action<BattleDeadInfo<T>> OnAvatarDead {
		get; set;
	}

	/// <summary>現在の状態</summary>
	public virtual BattleCharacterProperty.Condition Condition {
		get { return this.Status.Condition; }
		protected set { this.Status.Condition = value; }
	}
	#endregion
	#region Method

	/// <summary>セットアップ</summary>
	public virtual void Setup(bool isFirst = true)
	{
		// Start and steady abnormals are added only on the first setup; BattleStartSetUp runs on
		// every call.
		if(isFirst) {
			this.Data.AbilityController.AddStartAbnormal(this);
			this.Data.AbilityController.AddSteadyAbnormal(this);
		}
		this.Data.AbnormalControl.BattleStartSetUp();
	}

	/// <summary>受けたダメージの記録を前ターン分に移してクリアする</summary>
	public void ClearHitInfoAmount()
	{
		// Shifts this turn's total into the previous slot. For example, 120 becomes
		// PreviousHitInfoAmount and the current total restarts at 0, and the older previous value
		// is lost.
		this.PreviousHitInfoAmount = this.HitInfoAmount;
		this.HitInfoAmount = 0;
	}

	/// <summary>行動する</summary>
	/// <param name="command">コマンド</param>
	public void Action(BattleCommandData command)
	{
		// An avatar that cannot use the command returns without acting, and no state changes.
		if(!this.IsCommandActable(command.Data)) {
			return;
		}

		// IsActable is cleared before the model plays, so the same avatar cannot act again this
		// turn. The command's chase command then replaces any stored additional command and may be
		// null.
		this.IsActable = false;
		this.Model.Action(command, false);
		this.Data.TimeOfLastAction = Time.time;
		this.Data.AdditionalCommand = command.ChaseCommand;

		this.OnAction(command.Data);
	}

	/// <summary>コマンドのコスト等計算など</summary>
	protected virtual void OnAction(CommandData command)
	{
	}

	/// <summary>コマンドを次のPhaseのためにキャッシュに格納する</summary>
	/// <param name="command">コマンドデータ</param>
	public void SetActionCache(CommandData command)
	{
		this.ruler_.SetActionCache(this, command);
	}

	/// <summary>追加行動の実行</summary>
	public void ExecuteChaseAction()
	{
		// Dead or escaped avatars skip the chase. Once run, the additional command is cleared so
		// it fires only once.
		if(this.IsDead || this.Data.IsEscape)	return;
		if(this.Data.AdditionalCommand == null)	return;

		this.Model.Action(this.Data.AdditionalCommand, true);

		this.Data.AdditionalCommand = null;
	}

	/// <summary>死亡処理</summary>
	protected virtual void Dead(BattleHitInfo<T> hitInfo)
	{
		// The death time is stored on Data, and the hit's attacker is reported as the killer.
		this.Data.TimeOfDead = Time.time;

		if(this.OnAvatarDead != null) {
			this.OnAvatarDead(new BattleDeadInfo<T> { deadman_ = this, killer_ = hitInfo.Attacker });
		}

		this.OnDead(hitInfo);
	}

	/// <summary>死亡時に呼ばれる</summary>
	protected virtual void OnDead(BattleHitInfo<T> hitInfo)
	{
		// All abnormals are cleared on death, and the returned list is kept so AddRebornAbnormals
		// can restore it later.
		this.Data.RebornAbnormals = this.Data.AbnormalControl.Clear();
	}

	/// <summary>死亡演出終了後くらいに呼ばれる</summary>
	public virtual void ToDeadEnd()
	{
		// Only an Asphyxial avatar is moved to Death, with its death voice and sound; any other
		// condition returns unchanged.
		if(this.Condition != BattleCharacterProperty.Condition.Asphyxial)	return;

		AudioManager.PlayVoice(this.Data.MasterData.id_, Voice.BattleDeath, 6 );
		AudioManager.PlaySe(Se.SEnemydeath, 0);

		this.Status.Condition = BattleCharacterProperty.Condition.Death;
	}

	/// <summary>コマンド攻撃を実行する</summary>
	/// <param name="target">ターゲットとなるキャラ</param>
	/// <param name="command">コマンド</param>
	/// <param name="hitPoint">被弾位置</param>
	/// <returns>返り値</returns>
	public BattleHitInfo<T> ExecuteHit(BattleAvatar<T> target, BattleCommandData command, Vector3 hitPoint)
	{
		// The command option is looked up for this avatar's data. The target's HitInfoAmount adds
		// up across hits, so hits of 30 and 50 in one turn total 80.
		var hitInfo = this.ruler_.CommandExecuter.Exec(this, target, command, hitPoint, this.ruler_.GetCommandOption(this.Data));

		// ダメージ補正用記録
		target.HitInfoAmount += hitInfo.Amount;

		return hitInfo;
	}

	/// <summary>効果タイプを指定してコマンド実行する</summary>
	/// <param name="target">ターゲットとなるキャラ</param>
	/// <param name="type">効果タイプ</param>
	/// <param name="amount">効果量</param>
	/// <param name="commandName">コマンド名</param>
	/// <returns>返り値</returns>
	public BattleHitInfo<T> ExecuteHit(BattleAvatar<T> target, EffectType type, int amount, string commandName)
	{
		// This overload uses the attacker's current model position as the hit point and does not
		// add to the target's HitInfoAmount.
		var command = this.ruler_.CommandExecuter.GetBattleCommand(type);
		return command.Action(this, target, this.Model.CurrentPosition, type, amount, commandName);
	}

	/// <summary>コマンド発動</summary>
	public virtual void OnExecuteHit(BattleHitInfo<T> hitInfo)
	{
	}

	/// <summary>コマンドを受けた瞬間か、継続ダメージ等発動時に呼ばれる</summary>
	/// <param name="hitInfo">HitInfo</param>
	public virtual void OnReceiveHit(BattleHitInfo<T> hitInfo)
	{
		// The model reacts before the OnAvatarHitRecieved event is raised.
		this.Model.HitAction(hitInfo);

		if(this.OnAvatarHitRecieved != null) {
			this.OnAvatarHitRecieved(hitInfo);
		}
	}

	/// <summary>HP加算</summary>
	/// <returns>bool</returns>
	public bool AddHp(BattleHitInfo<T> info)
	{
		// info.Amount is added to Hp as given, and the result is always true.
		this.Hp += info.Amount;

		return true;
	}

	/// <summary>HP減算</summary>
	/// <returns>bool</returns>
	public bool SubHp(BattleHitInfo<T> info)
	{
		// Death fires only on the change from having HP to not. Hp 20 hit for 30 runs Dead once;
		// later hits while HP is at or below 0 do not run it again. OnDamaged runs for every hit.
		var beforeIsHaveHp = this.HasHp;

		this.Hp -= info.Amount;

		if(beforeIsHaveHp && !this.HasHp) {
			this.Dead(info);
		}

		this.OnDamaged(info);

		return true;
	}

	/// <summary>SP加算</summary>
	/// <returns>bool</returns>
	public bool AddSp(BattleHitInfo<T> info)
	{
		this.Sp += info.Amount;

		return true;
	}

	/// <summary>SP減算</summary>
	/// <returns>bool</returns>
	public bool SubSp(BattleHitInfo<T> info)
	{
		this.Sp -= info.Amount;

		return true;
	}

	/// <summary>ダメージを受けた際に呼ばれる</summary>
	/// <param name="damageInfo">HitInfo</param>
	protected virtual void OnDamaged(BattleHitInfo<T> damageInfo)
	{
	}

	/// <summary>復活させる</summary>
	/// <param name="info">復活後のHPを持つHitInfo</param>
	public void Reborn(BattleHitInfo<T> info)
	{
		// HP is set to the hit amount, not added to. The revived avatar cannot act until IsActable
		// is set again.
		this.Hp = info.Amount;
		this.Status.Condition = BattleCharacterProperty.Condition.Health;
		this.IsActable = false;

		this.AddRebornAbnormals();

		this.OnReborn(info);
	}

	/// <summary>リボーン処理</summary>
	/// <param name="hitInfo">HitInfo</param>
	protected virtual void OnReborn(BattleHitInfo<T> hitInfo)
	{
	}

	/// <summary>自動リボーンから続いて復活する</summary>
	public void ContinueReborn()
	{
		// All three gauges are refilled to their maximums; IsActable is left as it was.
		this.Hp = this.MaxHp;
		this.Sp = this.MaxSp;
		this.SpecialMana = this.MaxSpecialMana;
		this.Status.Condition = BattleCharacterProperty.Condition.Health;

		this.AddRebornAbnormals();
	}

	private void AddRebornAbnormals()
	{
		// No stored list means nothing was cleared on death, so there is nothing to restore.
		if(this.Data.RebornAbnormals == null) {
			return;
		}

		foreach(var abnoraml in this.Data.RebornAbnormals) {
			this.Data.AbnormalControl.Restore(abnoraml, this);
		}

		// The list is emptied after restoring, so a second revive does not apply the same
		// abnormals again.
		this.Data.RebornAbnormals.Clear();
	}

	#endregion
	#region Virtual
	/// <summary>アバターがターゲットになれるかどうか</summary>
	public abstract bool IsTargetable { get; set; }

	/// <summary>行動可能か</summary>
	public abstract bool IsCommandActable(CommandData command);

	/// <summary>コマンドの使用対象になれるか判断し取得する</summary>
	public abstract List<BattleAvatar<T>> GetTargetFrom(CommandData command, List<BattleAvatar<T>> historyTargetList);

	#endregion
}
