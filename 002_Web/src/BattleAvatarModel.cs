/*
 * Drives one battle character's on-screen model: it sets up the animator with per-character
 * override clips, keeps animator flags, depth and scale in step with the owner each frame, and
 * plays command sequences as one tracked stream. Action hands ActCommands to RunStream, which
 * keeps a single coroutine subscription in runningStream_; ActCommands asks a controller per
 * command for targets and per-play work. Bullets from BulletEffectHolder call back OnBulletHit,
 * which resolves abnormal-state redirection and hit chance before Owner.ExecuteHit, while
 * HitAction turns a command hit into a reaction animation, hit effects and sound. Effect holders
 * are child objects created on first access, and IsAnimating combines animator state, the stream
 * and live effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using starling;

public class BattleAvatarModel : MonoBehaviour, IBattleAvatarModel<BattleAvatarModel>
{
	/// <summary>
	/// Accessed through I; HitAction spawns it on critical hits and PlayHitEffectSe looks up a
	/// sound by its name.
	/// </summary>
	CachedGameObject criticalHitEffectPrefab_
		= new CachedGameObject("Effect/HitEffect/HitCriticalA");

	/// <summary>
	/// InitializeAnimation assigns the result of Instantiate to the animator on every Initialize;
	/// ReplaceAnimation then writes clips into whatever controller the animator holds.
	/// </summary>
	CachedObject<AnimatorOverrideController> animatorOverrideController_
		= new CachedObject<AnimatorOverrideController>(
			"Battle/BattleModelAnimation/BattleActionAnimatorOverride"
			, ResourceLoader.DataFolder.Root);

	/// <summary>
	/// Non-null while a command stream from RunStream is alive; while set, UpdateZOffset sorts the
	/// model with the Action order and HitAction skips reaction animations.
	/// </summary>
	IDisposable runningStream_;

	BattleModelBulletEffectHolder bulletEffectHolder_;
	/// <summary>
	/// The first read creates the child object and its component, so even reading HasBulletEffect
	/// creates the holder.
	/// </summary>
	BattleModelBulletEffectHolder BulletEffectHolder {
		get { return bulletEffectHolder_ ?? (bulletEffectHolder_ = CreateChildObject(
            "BulletEffectHolder", BattleModelSort.Order.Bullet)
            .AddComponent<BattleModelBulletEffectHolder>());
        }
	}
	public bool HasBulletEffect {
		get { return BulletEffectHolder != null && BulletEffectHolder.HasBulletEffect; }
	}

	GameObject hitEffectHolder_;
	/// <summary>
	/// Parent of every hit effect made by GenerateHitEffect, sorted with the Hit order.
	/// </summary>
	GameObject HitEffectHolder {
		get { return hitEffectHolder_ ?? (hitEffectHolder_ = CreateChildObject(
            "HitEffectHolder", BattleModelSort.Order.Hit)); }
	}

	protected GameObject entryEffectHolder_;
	/// <summary>
	/// True only while the holder exists and has at least one child; IsAnimating waits on it.
	/// </summary>
	public bool HasEntryEffect {
		get { return entryEffectHolder_ != null && entryEffectHolder_.transform.childCount != 0; }
	}

	GameObject abnormalEffectHolder_;
	public GameObject AbnormalEffectHolder {
		get { return abnormalEffectHolder_ ?? (abnormalEffectHolder_ = CreateChildObject(
            "AbnormalEffectHolder", BattleModelSort.Order.Character)); }
	}

	GameObject actionEffectHolder_;
	/// <summary>
	/// Action effects live here until DestroyActionEffect removes them.
	/// </summary>
	protected GameObject ActionEffectHolder {
		get { return actionEffectHolder_ ?? (actionEffectHolder_ = CreateChildObject(
            "ActionEffectHolder", BattleModelSort.Order.Action)); }
	}

	GameObject abnormalBulletHolder_;
	/// <summary>
	/// IsAnimating treats any active child here as the model still being busy.
	/// </summary>
	public GameObject AbnormalBulletHolder {
		get { return abnormalBulletHolder_ ?? (abnormalBulletHolder_ = CreateChildObject(
            "AbnormalBulletEffectHolder", BattleModelSort.Order.Bullet)); }
	}

	CachedComponentFinder<BattleModelAnimator> cachedModelAnimator_
		= new CachedComponentFinder<BattleModelAnimator>(string.Empty);
	/// <summary>
	/// Finds the BattleModelAnimator that Awake adds under Setting/Top; it supplies the loop and
	/// action-effect request observables.
	/// </summary>
	BattleModelAnimator ModelAnimator {
		get { return cachedModelAnimator_.GetComponentInChildren(transform); }
	}

	public BattleModelTransform Transform { get; private set; }

	CachedComponentFinder<Animator> cachedAnimator_
		= new CachedComponentFinder<Animator>(string.Empty);
	/// <summary>
	/// Initialize calls ClearChache on this finder before the next lookup.
	/// </summary>
	public Animator CachedAnimator {
		get { return cachedAnimator_.GetComponentInChildren(transform); }
	}

	public Vector2 CharaImageHalfSize { get { return Transform.CharaImageHalfSize; } }

	/// <summary>
	/// Home position, set in Awake and SetInitPosition; WaitForMoveBack returns here and multi-hit
	/// effects scatter around it.
	/// </summary>
	public Vector3 BasePosition { get; private set; }
	public Vector3 FrontPosition { get { return Transform.Front.position; } }
	/// <summary>
	/// Snapshot of Front taken with BasePosition, so OneStep moves aim at the original front even
	/// after the model has moved.
	/// </summary>
	public Vector3 OriginalFrontPosition { get; private set; }

	public Vector3 CurrentPosition { get { return transform.position; } }

	Subject<Unit> onAllowNextAction_
		= new Subject<Unit>();
	/// <summary>
	/// Subclasses push through this; outside code only sees it via OnAllowNextActionAsObservable.
	/// </summary>
	protected Subject<Unit> OnAllowNextAction {
		get { return onAllowNextAction_; }
	}

	bool IsRunningStream { get; set; }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the four state checks plus the active setting
    /// position form one condition, and a running stream, a live bullet, an entry effect child or
    /// an active abnormal bullet child each make the model count as animating on its own.
    /// </summary>
    public virtual bool IsAnimating
    {
        get
        {
            //アイドル、戻り、スキップ、移動中、もしくは先行でやられる(DamageIdle逆再生中)・逃げるモーションで入っていないならば、行動中とする.
            bool isIdle = IsState(960619265);
            bool isMove = IsState(-1487085625);
            bool isSkip = IsState(-1893865390);
            bool isDamage = IsState(-1262507889);
            bool isMoveEffectActive = Transform.SettingPos.gameObject.activeInHierarchy;
            bool isRunningStream = IsRunningStream || runningStream_ != null;

            return  !isIdle &&
					!isMove &&
					!isSkip &&
					!isDamage &&
					isMoveEffectActive ||
                    isRunningStream ||
                    HasBulletEffect ||
                    HasEntryEffect ||
					AbnormalBulletHolder.transform.HasActiveChild();
        }
    }

    /// <summary>
    /// Order matters: Transform must exist before UpdateZOffset and FrontPosition read it, the base
    /// positions are recorded after depth and scale are set, and the collider comes last because it
    /// reads sprite bounds.
    /// </summary>
    protected virtual void Awake() {
        Transform = new BattleModelTransform(transform);

		transform.gameObject.transform.Find("Setting/Top/").gameObject.AddComponent<BattleModelAnimator>();

		UpdateZOffset();
		BasePosition = transform.position;
		OriginalFrontPosition = FrontPosition;

		CreateCollider();
	}

	void CreateCollider() {
		var obj = new GameObject("Collider");

		// Parented to this model's parent, not to the model, so the collider does not follow the
		// model's scale changes or movement.
		obj.transform.SetParent(transform.parent, false);
		obj.transform.SetLocalPosZ(BattleModelSort.ZOffsetByY(transform.position.y));

		var collider = obj.gameObject.GetOrAddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		obj.layer = 8;

		var button = obj.gameObject.GetOrAddComponent<Sprite2DButton>();
        // Clearing first leaves this click handler as the button's only listener.
        button.OnClick.RemoveAllListeners();
		button.OnClick.AddListener(() => {
			if(Owner != null) {
				Owner.ruler_.SetTarget(Owner);
			}
		});
		// The button is enabled only while the owner has HP; DistinctUntilChanged writes Enabled
		// only when that changes.
		this.UpdateAsObservable()
			.Where(_ => Owner != null)
			.Select(_ => Owner.HasHp)
			.DistinctUntilChanged()
			.Subscribe(e => {
				button.Enabled = e;
			});

		// Size is taken once, from the renderer's world-space bounds at creation time.
		collider.size = Transform.CharaSpriteRenderer.bounds.size;
	}

	protected virtual void Update() {
		// Skipped until the animator is initialized and an owner is set; each bool is written only
		// when it differs from the owner's state.
		if(CachedAnimator != null && CachedAnimator.isInitialized && Owner != null) {
			var isAsphyxial = Owner.Condition == BattleCharacterProperty.Condition.Asphyxial;
			var isDead = Owner.IsDead;
			var isEscape = Owner.Data.IsEscape;
			if(CachedAnimator.GetBool("IsDead") != isDead) {
				CachedAnimator.SetBool("IsDead", isDead);
			}
			if(CachedAnimator.GetBool("IsAsphyxial") != isAsphyxial) {
				CachedAnimator.SetBool("IsAsphyxial", isAsphyxial);
			}
			if(CachedAnimator.GetBool("IsEscape") != isEscape) {
				CachedAnimator.SetBool("IsEscape", isEscape);
			}
		}

		UpdateZOffset();
	}

	/// <summary>
	/// Depth comes from the virtual Y used for scale and from the sort order, which switches to
	/// Action while a stream runs; the scale also follows that virtual Y each frame.
	/// </summary>
	void UpdateZOffset() {
		// 高さによる位置補正を加えて設定
		var order = runningStream_ != null ?
			BattleModelSort.Order.Action : BattleModelSort.Order.Character;
		transform.SetLocalPosZ(BattleModelSort.GetLocalZ(Transform.VirtualPosYForScale, order));
		transform.SetLocalScale2D(Vector2.one * BattleParameter.Param.GetCharaScale(Transform.VirtualPosYForScale));
	}

	GameObject CreateChildObject(string name, BattleModelSort.Order order = BattleModelSort.Order.Character)
	{
		return BattleModelSort.NewObject(name, transform, order);
	}

	public BattleAvatar<BattleAvatarModel> Owner { get; set; }

	/// <summary>
	/// Stops this component's coroutines and re-finds the animator before installing a fresh
	/// controller. The data overload of InitializeAnimation runs at once, while the int overload is
	/// a coroutine that must be started, and only a dead or escaped owner gets a starting state
	/// this way.
	/// </summary>
	public virtual void Initialize(BattleAvatar<BattleAvatarModel> owner) {
		StopAllCoroutines();
		cachedAnimator_.ClearChache();
		Owner = owner;
		InitializeAnimation(owner.Data);
		if(owner.IsDead) {
            StartCoroutine(InitializeAnimation(-1487085625));
		}
		else if(owner.Data.IsEscape) {
            StartCoroutine(InitializeAnimation(-1893865390));
        }
    }

	public void PlayAnimation(
		int stateNameHash
		, int layer = 0
		, float normalizedTime = 0.0f)
	{
		CachedAnimator.Play(stateNameHash, layer, normalizedTime);
	}

	/// <summary>
	/// Does nothing when no state hash is mapped for the reaction type.
	/// </summary>
	public void PlayReactionAnimation(ReactionType type)
	{
		int stateHash;
		if(BattleModelAnimator.TryGetReactionStateHash(type, out stateHash)) {
			PlayAnimation(stateHash);
		}
	}

	void PlayMoveAnimation(MoveType type)
	{
		int stateHash;
		if(BattleModelAnimator.TryGetMoveStateHash(type, out stateHash)) {
			PlayAnimation(stateHash);
		}
	}

	public virtual void PlayEntryAnimation()
	{
		PlayAnimation(824061019);
	}

	/// <summary>
	/// Checks the same state hash that Initialize plays for a dead owner.
	/// </summary>
	public bool IsDeadEndState()
	{
		return IsState(-1487085625);
	}
	
	public IObservable<Unit> OnAllowNextActionAsObservable()
	{
		return onAllowNextAction_.AsObservable();
	}

	/// <summary>
	/// Each component of the random vector is multiplied by the matching half size: half size (50,
	/// 80) with a random vector of (0.5, -0.25) gives (25, -20).
	/// </summary>
	public Vector2 GetHitPosRandomOffset(float rate)
	{
		return Vector2.Scale(CharaImageHalfSize, RandomUtility.RangeVector(-rate, rate));
	}

	/// <summary>
	/// Hides the first child for one frame, then plays the state right after showing it again.
	/// </summary>
	IEnumerator InitializeAnimation(int stateHash)
	{
		transform.GetChild(0).gameObject.SetActive(false);
		yield return null;
		transform.GetChild(0).gameObject.SetActive(true);
		PlayAnimation(stateHash);
	}

	/// <summary>
	/// Returns false before the animator is initialized instead of querying it.
	/// </summary>
	public bool IsState(int fullpathHash)
	{
		return CachedAnimator.isInitialized && CachedAnimator.IsState(fullpathHash);
	}

	public bool IsState(string state)
	{
		return CachedAnimator.isInitialized && CachedAnimator.IsState(state);
	}

	/// <summary>
	/// RunStream calls this first, so only one command stream is alive at a time.
	/// </summary>
	void DeleteStream()
	{
		if(runningStream_ != null) {
			runningStream_.Dispose();
		}
		runningStream_ = null;
	}

	/// <summary>
	/// Held in static fields so every HitAction call reuses the same delegate instances.
	/// </summary>
	static Func<BattleCommandData, CommandEffectData> ExtractEffectData = c => c.EffectData;
	static Func<BattleCommandData, CommandAnimationData> ExtractAnimationData = c => c.AnimationData;
	static Func<CommandAnimationData, ReactionType> ExtractReactionType = a => a.EnemyReactionType;

	public void HitAction(BattleHitInfo<BattleAvatarModel> hitInfo) {
		if(!hitInfo.IsCommandHit) {
			return; // コマンドによらないヒットではリアクションやエフェクトは発生しない
		}

		var effectData = hitInfo.Command.N(ExtractEffectData);
		if(effectData == null) {
			return;
		}

		// Reaction animations play only when no command stream runs, so an acting model keeps its
		// action animation.
		if(runningStream_ == null) {
			var animationData = hitInfo.Command.N(ExtractAnimationData);
			PlayReactionAnimation(animationData.N(ReactionType.NoReaction, ExtractReactionType));
		}

		// The critical effect is added on top of the normal hit effects, not instead of them.
		if(hitInfo.IsCriticalHit) {
			GenerateHitEffect(
                criticalHitEffectPrefab_.I,
                hitInfo.HitPosition, effectData.HitEffectScale,
                BattleModelSort.HitEffectOrder.CriticalHit);
		}

		// Any of these prefabs may be null; GenerateHitEffect skips it.
		GenerateHitEffect(effectData.HitEffectPrefab, hitInfo.HitPosition,
            effectData.HitEffectScale, BattleModelSort.HitEffectOrder.CommandHit);
		GenerateHitEffect(effectData.HitEffectPrefab2, hitInfo.HitPosition,
            effectData.HitEffectScale, BattleModelSort.HitEffectOrder.BasicCommandHit);
		GenerateHitEffect(effectData.ElementHitEffectPrefab, hitInfo.HitPosition,
            effectData.HitEffectScale, BattleModelSort.HitEffectOrder.ElementHit);

		PlayHitEffectSe(hitInfo);
	}

	public void GenerateMultiHitEffect(Action onExecuteHit)
	{
		StartCoroutine(GenerateMultiHitEffectImpl(onExecuteHit));
	}

	/// <summary>
	/// Spawns HitEffectNumPerEnemy effects around BasePosition, waiting HitEffectInterval after
	/// each, including the last. onExecuteHit runs once, on the effect whose index equals
	/// DamageExecuteTiming: with five effects and a timing of 2 the damage lands on the third
	/// effect, after two intervals; a timing outside 0..count-1 never calls it.
	/// </summary>
	IEnumerator GenerateMultiHitEffectImpl(Action onExecuteHit)
	{
		var contorller = Battle.GetMultiController();
		if(contorller == null) {
			yield break;
		}
		var param = contorller.MultiParam;
		if(param != null) {
			foreach(var i in Enumerable.Range(0, param.HitEffectNumPerEnemy)) {
				var rate = param.HitEffectPositionSizeRate;
				var hitpoint = (Vector2)BasePosition + Vector2.Scale(CharaImageHalfSize, RandomUtility.RangeVector(-rate, rate));
				GenerateHitEffect(param.HitEffectPrefab, hitpoint, param.HitScaleRate, BattleModelSort.HitEffectOrder.CommandHit);
				if(i == param.DamageExecuteTiming && onExecuteHit != null) {
					onExecuteHit();
				}
				yield return new WaitForSeconds(param.HitEffectInterval);
			}
		}
	}

	void GenerateHitEffect(
		GameObject prefab, Vector3 hitPoint, float scale, BattleModelSort.HitEffectOrder order)
    {
		if(prefab == null) {
			return;
		}

		// Placed at the hit point, but its local Z is then overwritten, so layering depends on the
		// effect kind, not on where it hit.
		var obj = Instantiate<GameObject>(prefab, hitPoint, Quaternion.identity, HitEffectHolder.transform);

		obj.transform.localScale = Vector3.one * scale;
		obj.transform.SetLocalPosZ(BattleModelSort.GetHitLocalZ(order));

		obj.GetOrAddComponent<BattleAutoDestroyEffect>()
			.ExecuteWithReverse(BattleInfo.Team.Enemy, Owner.Team);
    }

    void PlayHitEffectSe(BattleHitInfo<BattleAvatarModel> hitInfo)
    {
	    // Attack hits with an Amount of at most 1 play only this fixed sound.
	    if(hitInfo.CommandEffectType == CommandProperty.EffectType.Attack && hitInfo.Amount <= 1) {
			AudioManager.PlaySe(Se.SMetalbody, 4);
			return;
		}

	    var param = Battle.GetParameter();
	    var prefab = hitInfo.Command.N(c => c.EffectData.HitEffectPrefab);

	    // Both the battle parameter and the command's hit prefab are needed; without the prefab no
	    // sound plays, even for a critical hit.
	    if(prefab != null && param != null) {
		    var seData = param.GetHitEffectSe(prefab.name);
		    if(seData != null)
				AudioManager.PlaySe(seData.seName_, seData.isCannnelOverlay_ ? 5 : 4);

		    if(hitInfo.IsCriticalHit) {
			    seData = param.GetHitEffectSe(criticalHitEffectPrefab_.I.name);
			    if(seData != null)
					AudioManager.PlaySe(seData.seName_, 5);
		    }
	    }
    }

    public void Action(BattleCommandData command, bool isChase) {
		if(command == null) {
			return;
		}

		// Replaces any stream already running on this model.
		RunStream(() => ActCommands(command, isChase));
	}

	/// <summary>
	/// A counter plays like an action with its chase commands; only enemy models replace the
	/// targets.
	/// </summary>
	public virtual void CounterAction(BattleCommandData command, HashSet<BattleAvatar<BattleAvatarModel>> replaceSingleTargets) {
		Action(command, true);
	}

    /// <summary>
    /// Moves one orbit position per frame. The scale offset makes the virtual Y follow the straight
    /// line from edge start to destination while the real position follows the orbit: start y 0,
    /// dest y -2, ratio 0.5 and current y 0.5 give an offset of -1.5. The offset is reset to zero
    /// at both ends.
    /// </summary>
    IEnumerator MoveBy(Orbit2D orbit, OrbitEdge edge, OrbitTimeFunc timeFunc, float time)
	{
		var startTime = Time.time;
		var endTime = startTime + time;
		Transform.VirtualPosYOffsetForScale = 0.0f;
		foreach(var nextPos in orbit.Calc(edge, timeFunc, time)) {
			transform.SetPos2D(nextPos);
			if(Time.time < endTime) {
				var ratio = timeFunc.TimeFunc((Time.time - startTime) / time);
				Transform.VirtualPosYOffsetForScale = Mathf.Lerp(edge.Start.y, edge.Dest.y, ratio) - transform.position.y;
			}

			yield return null;
		}
		Transform.VirtualPosYOffsetForScale = 0.0f;
	}

	protected IEnumerator ActCommands(BattleCommandData command, bool isChase) {
		var controllerHolder = SingletonBehaviour<Battle>.Instance.ModelController;
		yield return StartCoroutine(ActCommands(controllerHolder, command, isChase));
	}

	/// <summary>
	/// With a cutin it waits until the cutin ends or is skipped; the command-name path does not
	/// wait, and a command with neither does nothing.
	/// </summary>
	protected virtual IEnumerator PlayCutin(BattleCommandData command)
	{
		if(command.AnimationData.HasCutin) {
			AudioManager.PlaySe(Se.SSpecialcutin, Owner.Data.VoiceLayer);
			AudioManager.PlayVoice(
				Owner.Data.MasterData.id_, command.Data.VoiceType, Owner.Data.VoiceLayer);
			yield return StartCoroutine(BattleHud.WaitForPlayCutinOrSkip(
				Owner.Data.MasterData.id_, command.Data));
		}
		else if(command.AnimationData.HasCommandName){
			AudioManager.PlayVoice(
				Owner.Data.MasterData.id_, command.Data.VoiceType, Owner.Data.VoiceLayer);
			BattleHud.PlayCommandName(
				Owner, command.Data.Name);
		}
	}

    public IEnumerator ActCommands(BattleModelControllerHolder controllerHolder, BattleCommandData firstCommand, bool isChase)
    {
		yield return StartCoroutine(PlayCutin(firstCommand));

		// Unity object truthiness: screenEffect stays null when there is no effect manager.
		var screenEffect = Battle.GetEffectManager() ?
			Battle.GetEffectManager().PlayScreenEffect(firstCommand.EffectData.ScreenEffectPrefab) : null;

        BattleModelController controller = null;
        var historyTargetList = new List<BattleAvatar<BattleAvatarModel>>();
		// Chase commands are included only when isChase is true.
		var allCommands = firstCommand.GetAllCommands(isChase).ToArray();
		var loopStream = (IDisposable)null;

		for(var commandNo = 0; commandNo < allCommands.Length; ++commandNo) {
			var cmd = allCommands[commandNo];
			controller = controllerHolder.GetController(cmd.Data);

			// Swaps this command's clip into the action slot and waits a frame before the command
			// plays.
			yield return StartCoroutine(WaitUntilReplaceActionAnimation(cmd.AnimationData.Animation));

			Owner.ClearHitInfoAmount();
			// The command's ability is active only until RemoveCommandAbility at the end of this
			// command.
			Owner.Data.AbilityController.AddCommandAbility(cmd.BattleAbility);

			// The first non-basic command already had its voice played in PlayCutin when it had a
			// cutin or name.
			if(commandNo > 0 || cmd.Data.CommandType == CommandProperty.CommandType.Basic) {
				AudioManager.PlayVoice(
						Owner.Data.MasterData.id_,
						cmd.Data.VoiceType,
						Owner.Data.VoiceLayer);
			}

			for(var playNo = 0; playNo < cmd.Data.PlayNum; ++playNo) {
				// historyTargetList carries the previous play's targets into the next target
				// choice.
				var targets = controller.GetTargets(Owner, cmd.Data, historyTargetList);

				// The setter callback lets ActOneCommand hand a loop stream back, and that stream
				// is passed into the next play.
				yield return StartCoroutine(controller.ActOneCommand(
					this,
					cmd,
					targets.ToList(),
					playNo,
					commandNo == allCommands.Length - 1,
					loopStream,
					stream => loopStream = stream));

				if(!CommandProperty.DontAddCombo(cmd.Data.EffectType)) {
					if(targets == null) {
						historyTargetList.Clear();
					}
					else {
						historyTargetList = targets.ToList();
					}
				}

				// Action effects stay up while a loop stream from ActOneCommand is alive.
				if(loopStream == null) {
					DestroyActionEffect();
				}
			}

			Owner.Data.AbilityController.RemoveCommandAbility(cmd.BattleAbility);
		}

		if(screenEffect) {
			screenEffect.DirtyDestroy();
		}

		{
			// The return move uses the last command that moved, with the controller of the final
			// command; controller is null only when there were no commands.
			var lastCommand = allCommands
				.LastOrDefault(c => c.AnimationData.MoveType != MoveType.NoMove);
			if(controller != null && lastCommand != null) {
				yield return StartCoroutine(controller.WaitForMoveBack(
					this,
					lastCommand.AnimationData.MoveType,
					lastCommand.AnimationData.MoveTime));
			}
		}
		DestroyActionEffect();
        // Waiting for bullets keeps the stream, and so IsAnimating, alive until every bullet is
        // gone.
        yield return BulletEffectHolder.WaitForDestroyAllBullet();
    }

	public virtual void OnFinishAllCommandHit()
	{
	}

	IEnumerator MoveToTarget(List<BattleAvatar<BattleAvatarModel>> targets, BattleCommandData command)
	{
		if(command.AnimationData.MoveType == MoveType.NoMove) {
			yield break;
		}

		PlayMoveAnimation(command.AnimationData.MoveType);

        OrbitEdge edge = null;
        // OneStep moves to this model's original front; any other move needs at least one target
        // and heads for the first target's front, passed as a delegate.
        switch(command.AnimationData.MoveType){
        case MoveType.OneStep:
            edge = new OrbitEdgeAnyDest((Vector2)CurrentPosition,
                                               () => (Vector2)this.OriginalFrontPosition);
			break;
		default:
			edge = new OrbitEdgeAnyDest((Vector2)CurrentPosition,
				                                  () => (Vector2)targets[0].Model.FrontPosition);
			break;
		}
		var orbit = BattleModelManager.GetMoveOrbit(command.AnimationData.MoveType);

		yield return StartCoroutine(MoveBy(
			orbit.Orbit,
			edge,
			orbit.TimeFunc,
			command.AnimationData.MoveTime));
    }

	public IEnumerator WaitUntilReplaceActionAnimation(AnimationClip clip)
	{
		if(clip == null)
			yield break;

		ReplaceAnimation("Action0", clip);
		yield return null;
	}

	public void MoveTo(
		List<BattleAvatar<BattleAvatarModel>> targets, BattleCommandData command)
	{
		StartCoroutine(MoveToTarget(targets, command));
	}

	/// <summary>
	/// NoMove does nothing and sets no trigger; otherwise the model returns to BasePosition and
	/// MoveEnd fires after arrival.
	/// </summary>
	public IEnumerator WaitForMoveBack(MoveType type, float time)
	{
		if(type != MoveType.NoMove) {
			PlayMoveAnimation(type);
			var edge = new OrbitEdgeAnyDest((Vector2)CurrentPosition, () => (Vector2)BasePosition);
			var orbit = BattleModelManager.GetMoveOrbit(type);
			yield return StartCoroutine(MoveBy(
				orbit.Orbit,
				edge,
				orbit.TimeFunc,
				time));
			CachedAnimator.SetTrigger("MoveEnd");
		}
	}

	void GenerateActionEffect(GameObject prefab, float speed) {
		if(prefab == null) {
			return;
		}

		// Parented at the holder's local origin because worldPositionStays is false.
		var obj = Instantiate<GameObject>(prefab, ActionEffectHolder.transform, false);

		var effect = obj.GetOrAddComponent<BattleAutoDestroyEffect>();
		effect.ExecuteWithReverse(BattleInfo.Team.Ally, Owner.Team, null, speed);
	}

	void DestroyActionEffect()
	{
		// Effects flagged as auto-destroy animations are left to remove themselves; each child is
		// expected to carry BattleAutoDestroyEffect, as GenerateActionEffect ensures.
		foreach(Transform child in ActionEffectHolder.transform) {
			var effect = child.GetComponent<BattleAutoDestroyEffect>();
			if(!effect.IsAutoDestroyAnimation) {
				Destroy(effect.gameObject);
			}
		}
	}

	/// <summary>
	/// Both action prefabs appear on the first request only; the caller owns the returned
	/// subscription.
	/// </summary>
	public IDisposable SubscribeActionEffectRequest(BattleCommandData command)
	{
		return OneTimeActionEffectRequest
			.Subscribe(_ => {
				GenerateActionEffect(command.EffectData.ActionEffectPrefab, command.AnimationData.ActionMotionSpeed);
				GenerateActionEffect(command.EffectData.ActionEffectPrefab2, command.AnimationData.ActionMotionSpeed);
			});
	}

	/// <summary>
	/// Each loop request replays the loop until the caller disposes the subscription.
	/// </summary>
	public IDisposable SubscribeLoopAnimationRequest(BattleCommandData command)
	{
		return ModelAnimator.LoopRequestAsObservable()
			.Subscribe(
				_ => ReplayAtLoopStart(command), 
				() => {});
	}

	void ReplayAtLoopStart(BattleCommandData command)
	{
		// Normalized time picks the restart point: a loop start of 0.4 begins 40% into the clip.
		PlayAnimation(-889783331
			, 0
			, command.AnimationData.NormalizedLoopStartTime);
	}

	public IEnumerator WaitUntilGenerateAllBullets(BattleCommandData command, List<BattleAvatar<BattleAvatarModel>> targets)
    {
		yield return StartCoroutine(BulletEffectHolder.GenerateBullets(
			targets, command, OnBulletHit));
	}

	/// <summary>
	/// FirstOrDefault keeps one value and Replay stores it; connecting at once means a request made
	/// before anyone subscribes is not lost, and later subscribers still receive it. Each property
	/// read below makes a new connection.
	/// </summary>
	IObservable<Unit> ToOneTime(IObservable<Unit> observable)
	{
		var multicast = observable.FirstOrDefault().Replay();
		multicast.Connect();
		return multicast;
	}

	private IObservable<Unit> OneTimeActionEffectRequest {
		get { return ToOneTime(ModelAnimator.GenerateActionEffectRequestObservable); }
	}

	/// <summary>
	/// A coroutine is used because redirection may need to wait for the bullet to move.
	/// </summary>
	void OnBulletHit(BattleAvatar<BattleAvatarModel> target, BattleCommandData command, Vector3 hitPoint)
	{
		StartCoroutine(OnBulletHitCoroutine(target, command, hitPoint));
	}

	IEnumerator OnBulletHitCoroutine(BattleAvatar<BattleAvatarModel> beforeTarget, BattleCommandData command, Vector3 hitPoint)
	{
		// 状態異常の回避・不吸収判定 ＆ 入れ替え処理
		var afterTarget = beforeTarget;
		var controller = AbnormalStateExecutor.Setup(Owner, beforeTarget, command.Data);
		if(controller != null) {                      
            afterTarget = controller.Target;
			// Keeps the hit's offset from the target: a hit at (1, 2) on a target at (0, 0),
			// redirected to one at (3, 1), lands at (4, 3).
			hitPoint = hitPoint
				- beforeTarget.Model.transform.position + afterTarget.Model.transform.position;
			yield return controller.WaitForMoveBullet(beforeTarget);
		}

	    // 命中計算
	    var success = BattleCalculator.CalcCommandSuccess(Owner.Data, beforeTarget.Data, command.Data);
	    if(success) {
		    Owner.ExecuteHit(afterTarget, command, hitPoint);
        } else if(command.EffectData.HasMissEffect) {
            BattleHud.SpawnMissText(hitPoint);
        }
    }

    /// <summary>
    /// Moves the home and original front positions too; setting the transform position alone would
    /// leave WaitForMoveBack returning to the old base.
    /// </summary>
    public void SetInitPosition(Vector3 initPosition) {
        transform.position = initPosition;
		BasePosition = initPosition;
		OriginalFrontPosition = FrontPosition;
	}

	/// <summary>
	/// Override slots are keyed by "dummy" plus the state name; a null clip keeps the current one.
	/// The animator's controller must be an AnimatorOverrideController, as InitializeAnimation
	/// installs.
	/// </summary>
	void ReplaceAnimation(string stateName, AnimationClip clip)
	{
		if(clip == null)
			return;

		var anim = CachedAnimator.runtimeAnimatorController as AnimatorOverrideController;
		var key = "dummy" + stateName;
		if(anim[key] == clip) {
			return;
		}

        anim[key] = clip;
    }

    bool IsSameAnimation(string stateName, AnimationClip clip)
    {
        var anim = CachedAnimator.runtimeAnimatorController as AnimatorOverrideController;
	    return (anim["dummy" + stateName]).name == clip.name;
    }

	/// <summary>
	/// The controller is replaced even when data is null; only the clip overrides are skipped then.
	/// </summary>
	void InitializeAnimation(BattleCharacterData data)
	{
		CachedAnimator.enabled = true;
		CachedAnimator.runtimeAnimatorController = animatorOverrideController_.Instantiate();

		if(data == null) {
			return;
		}

		foreach(var move in data.MotionPattern.MoveMotionList) {
			ReplaceAnimation("Move" + move.Key, move.Value.animationClip_);
		}

		ReplaceAnimation("Idle", data.MotionPattern.IdleMotion);

		var anim = ResourceLoader.Load<AnimationClip>("CondDeadA",
			ResourceLoader.DataFolder.Motion);
		ReplaceAnimation("Dead", anim);
	}

	/// <summary>
	/// An exception in the coroutine ends the stream the same way as completion, clearing both
	/// flags. AddTo ties the subscription to this game object's lifetime.
	/// </summary>
	protected void RunStream(Func<IEnumerator> coroutine)
	{
		DeleteStream();
		IsRunningStream = true;
		runningStream_ =
			Observable.FromCoroutine(coroutine)
			.IgnoreElements()
			.Subscribe(null, (Exception e) => {
				runningStream_ = null;
				IsRunningStream = false;
			}, () => {
				runningStream_ = null;
				IsRunningStream = false;
			}).AddTo(gameObject);
	}
}
