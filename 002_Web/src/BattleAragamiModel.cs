/*
 * Sizes and stages the battle model of an enemy avatar. It scales a fixed child hierarchy to a
 * requested size, keeps the model hidden until its entry animation, and plays an entry particle
 * effect before showing the abnormal-effect holder. Initialize must run before PlayEntryAnimation,
 * because it creates the entry effect holder and the prefab cache. Counter actions run ActCommands
 * through RunStream, repeating the base command once per target with the counter target set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using NorneRel;
using starling;

public class BattleAragamiModel : BattleAvatarModel
{
	/// <summary>
	/// Chosen in Initialize: the boss variant when the owner's data is BattleAragamiData with Boss
	/// set, otherwise the normal one.
	/// </summary>
	CachedGameObject entryEffectPrefab_;
	public BattleAragamiModel()
	{}

	/// <summary>
	/// Every scale is set on a node found by a fixed path, so the prefab hierarchy must keep these
	/// names.
	/// </summary>
	public static void SetAragamiSizeScale(Transform topOfModel, EnemySize original, EnemySize requested)
	{
		var animScale = BattleModelUtility.GetAnimScale(requested);
		var animscale = topOfModel.Find("Setting/Top/AnimScale/");
		// The -1 on x mirrors the whole model horizontally.
		animscale.SetLocalScale2D(new Vector2(-1.0f, 1.0f) * animScale);

		// キャラクターの拡縮による座標変換の影響を受けないように反映
		var chaAnimInvScale = new Vector2(-1.0f, 1.0f) / animScale;
		// With animScale 2, AnimScale is (-2, 2) and this inverse is (-0.5, 0.5), so their product
		// is (1, 1).
		var chaInvScale = topOfModel.Find("Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/");
		chaInvScale.SetLocalScale2D(chaAnimInvScale);

		var shadowInvScale = topOfModel.Find("Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/ShadowAnimInvScale/");
		shadowInvScale.SetLocalScale2D(chaAnimInvScale);

		// The size rate goes only on the sprite nodes below the inverse nodes, so it resizes the
		// sprites and leaves the effect anchors alone.
		var sizeScale = BattleModelUtility.SizeRate(original, requested);
		var vSizeScale = Vector2.one * sizeScale;
		var chaScale = topOfModel.Find("Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/");
		chaScale.SetLocalScale2D(vSizeScale);

		var shadowScale = topOfModel.Find("Setting/Top/AnimScale/ChaGroup/ShadowOffset/ShadowBottomOffset/ShadowBottom/ShadowBottomInvOffset/ShadowCenter/ShadowAnimInvScale/ShadowSpriteScale/");
		shadowScale.SetLocalScale2D(vSizeScale);

		// The anchors PosEffect00 to PosEffect03 get the same inverse scale as the character.
		foreach(var i in Enumerable.Range(0,4))
		{
			var posEffect = topOfModel.Find(string.Format("Setting/Top/AnimScale/ChaGroup/ChaOffset/PosEffect{0:D2}", i));
			posEffect.SetLocalScale2D(chaAnimInvScale);
		}

		// The holder takes AnimScale's scale with z set to animScale and absolute values, so it is
		// not mirrored.
		var model = topOfModel.GetComponent<BattleAvatarModel>();
		if (model != null)
		{
			// AbnormalEffectHolderは他のエフェクトとは独立した扱いなので別の対応をする。
			model.AbnormalEffectHolder.transform.localScale = animscale.localScale.PutZ(animScale).Abs();
		}
	}

	GameObject Root { get { return this.Transform.SettingPos.gameObject; } }

	public override void Initialize(BattleAvatar<BattleAvatarModel> owner)
	{
		base.Initialize(owner);

		// 初期化最初にスケールを反映
		{
			// Stays hidden until the entry effect finishes; PlayEntryAnimation enables it again.
			AbnormalEffectHolder.gameObject.SetActive(false);

			SetScale(owner);

			this.entryEffectHolder_ = new GameObject("EntryEffectHolder");
			this.entryEffectHolder_.transform.SetParent(transform, false);

			var aragamiData = owner.Data as BattleAragamiData;
			entryEffectPrefab_ = new CachedGameObject("Effect/ConditionEffect/" + (aragamiData != null && aragamiData.Boss ? "CondEntryBossA" : "CondEntryA"));
		}

		// エントリアニメーションは暫定表示しないように
		if (!Owner.IsDead && !Owner.Data.IsEscape)
		{
			// Living, non-escaped avatars are hidden so they don't appear before their entry
			// animation.
			Root.SetActive(false);
		}
	}

	public override void PlayEntryAnimation()
	{
		if (!Owner.IsDead && !Owner.Data.IsEscape)
		{
			Root.SetActive(true);

			base.PlayEntryAnimation();

			var effect = UnityEngine.Object.Instantiate(entryEffectPrefab_.I, entryEffectHolder_.transform, false);
			var particle = effect.GetComponentInChildren<ParticleSystem>();
			// After the first child ParticleSystem's main duration, the completion handler shows
			// the holder and destroys this effect instance.
			Observable.Timer(System.TimeSpan.FromSeconds(particle.main.duration)).IgnoreElements().Subscribe(_ => { }, () =>
				{
					AbnormalEffectHolder.SetActive(true);

					UnityEngine.Object.Destroy(effect);
				});
		}
		else
		{
			// Dead or escaped avatars skip the entry and show the holder at once.
			AbnormalEffectHolder.gameObject.SetActive(true);
		}
	}

	void SetScale(BattleAvatar<BattleAvatarModel> owner)
	{
		var aragami = owner as BattleAragamiAvatar<BattleAvatarModel>;

		// The original size comes from the CharaImage, and the requested size comes from the
		// aragami data.
		var original = BattleModelUtility.GetBaseAragamiSizeFrom(Transform.CharaImage);
		var requested = aragami.Data.AragamiData.Size;
		// 反映手続きを呼び出し
		SetAragamiSizeScale(transform, original, requested);
	}

	/// <summary>
	/// With null targets the command runs once. Otherwise each target becomes the counter target
	/// for its own run, and the counter target is cleared after the loop.
	/// </summary>
	IEnumerator ActCommands(BattleCommandData command, HashSet<BattleAvatar<BattleAvatarModel>> targets)
	{
		// 1回
		if (targets == null)
		{
			yield return base.ActCommands(command, true);
			yield break;
		}

		var aragami = Owner as BattleAragamiAvatar<BattleAvatarModel>;

		// 複数回
		foreach (var target in targets)
		{
			// 攻撃ターゲット指定(必ずここで初期化処理)
			aragami.SetCounterTarget(target);

			yield return base.ActCommands(command, true);
		}

		// カウンターターゲット設定を終了
		aragami.SetCounterTarget(null);
	}

	public override void CounterAction(BattleCommandData command, HashSet<BattleAvatar<BattleAvatarModel>> replaceSingleTargets)
	{
		// A null command starts nothing.
		if (command == null)
		{
			return;
		}

		RunStream(() => ActCommands(command, replaceSingleTargets));
	}
}
