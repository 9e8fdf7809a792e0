/*
 * Shows floating hit numbers over the battle field on this HUD rect, using pooled text instances
 * for each kind of hit (damage per element, HP heal, SP heal, SP damage, miss) plus running
 * total-damage texts. Each public entry point converts a world hit position into this rect's
 * anchored space and starts a coroutine. That coroutine takes an instance from a pool, yields
 * until its Play finishes, then returns it. Awake must build the pool table before any spawn call.
 * Damage hits also feed a total-damage text for the attacker/defender pair, and Start recalls
 * those totals whenever the wave number changes.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class BattleHitText : MonoBehaviour {
	/// <summary>
	/// Built in Awake and read by every spawn path and by the wave watcher in Start, so nothing may
	/// spawn before Awake has run.
	/// </summary>
	StorageTable spawnerTable_;

	/// <summary>
	/// Separate parents keep per-hit texts and total-damage texts in two sibling groups under this
	/// object.
	/// </summary>
	GameObject hitTextHolder_;
	GameObject totalTextHolder_;

	/// <summary>
	/// Supplies every prefab, the pool size, the per-team total offsets and the damage font
	/// scaling; Param reads it through cachedParam_.I.
	/// </summary>
	readonly starling.CachedObject<BattleHitTextParameter> cachedParam_ = new starling.CachedObject<BattleHitTextParameter>("BattleHitTextParameter", ResourceLoader.DataFolder.BattleParameter);
	readonly CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>();
	BattleHitTextParameter Param => cachedParam_.I;
	RectTransform CachedRect => cachedRect_.GetComponent(transform);

	ActivatableStorage<HitText> CreateStorage(GameObject prefab) {
        // The pool factory instantiates the prefab under hitTextHolder_ with worldPositionStays
        // false, so the prefab keeps its local layout, and wraps it in a HitText; Param.CacheSize
        // is passed as the pool's size argument.
        return new ActivatableStorage<HitText>(() => new HitText(Instantiate(prefab, hitTextHolder_.transform, false)), Param.CacheSize);
    }

	void Awake() {
		hitTextHolder_ = new GameObject("HitTexts");
        hitTextHolder_.transform.SetParent(transform, false);
        totalTextHolder_ = new GameObject("TotalTexts");
        totalTextHolder_.transform.SetParent(transform, false);

        // Each element gets a pool; the None of a hit without a command (another player's support hit) shows as Void.
        var damageStorage = new Dictionary<Element, ActivatableStorage<HitText>> {
            [Element.None]  = CreateStorage(Param.DamageVoid),
            [Element.Fire]  = CreateStorage(Param.DamageFire),
            [Element.Water] = CreateStorage(Param.DamageWater),
            [Element.Leaf]  = CreateStorage(Param.DamageLeaf),
            [Element.Light] = CreateStorage(Param.DamageLight),
            [Element.Dark]  = CreateStorage(Param.DamageDark),
            [Element.Void]  = CreateStorage(Param.DamageVoid)
        };
        // Constructor arguments in order: per-element damage pools, HP heal, SP heal, SP damage,
        // miss, then a factory that instantiates the TotalDamage prefab under totalTextHolder_ and
        // adds a BattleTotalDamageText component to it.
        spawnerTable_ = new StorageTable(
            damageStorage,
            CreateStorage(Param.HealHp),
            CreateStorage(Param.HealSp),
            CreateStorage(Param.DamageSp),
            CreateStorage(Param.Miss),
            () => Instantiate(Param.TotalDamage, totalTextHolder_.transform, false).AddComponent<BattleTotalDamageText>()
        );
	}

	void Start() {
		// Each frame where both the battle and its ruler are available, the current wave number is
		// read. DistinctUntilChanged lets through the first value and then only changes, so totals
		// are recalled once on the first available frame and once per new wave.
		this.UpdateAsObservable()
			.Where(_ => Battle.Available && Battle.GetRuler().Available)
			.Select(_ => Battle.GetRuler().CurrentWaveNo)
			.DistinctUntilChanged()
			.Subscribe(_ => spawnerTable_.RecallTotalTexts());
	}

	/// <summary>
	/// Every Spawn is paired with a Recall, but only after the instance's Play coroutine has
	/// completed.
	/// </summary>
	IEnumerator SpawnHitText(ActivatableStorage<HitText> storage, Vector2 localPosition, string text, float scale = 1) {
        var instance = storage.Spawn();
        yield return instance.Play(localPosition, text, scale);
        storage.Recall(instance);
    }

    /// <summary>
    /// Returns null when there is no defender, so that hit adds to no total. Ally totals anchor at
    /// the top centre of the sprite bounds (centre plus extents.y upward), and enemy totals anchor
    /// at the model's Hp transform. The team offset is added in world space before the conversion
    /// to HUD space.
    /// </summary>
    BattleTotalDamageText GetTotalText(BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> defender) {
        if (defender == null) return null;

        var offset = Param.GetTotalDamageOffset(defender.Team);
        var defenderModel = defender.Model.Transform;
        var position =
            defender.Team == BattleInfo.Team.Ally ?
            defenderModel.CharaSpriteRenderer.bounds.center + Vector3.up * defenderModel.CharaSpriteRenderer.bounds.extents.y :
            defenderModel.Hp.position;
        var localPosition = BattleHud.FieldPositionToAnchoredPosition(position + (Vector3)offset, CachedRect);
        return spawnerTable_.SpawnTotalText(attacker, defender, localPosition);
    }

    IEnumerator SpawnDamageText(Vector2 localPosition, int value, CommandData command, BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> defender, float damageFontScaleCoef) {
        // A hit with no command uses Element.None, which Awake maps to the Void prefab.
        var elem = command == null ? Element.None : command.Element;
        // AddValue runs when the hit starts and HitTextEnd runs after that hit's text animation
        // completes, so each AddValue is paired with exactly one HitTextEnd.
        var totalText = GetTotalText(attacker, defender);
        if (totalText != null) {
            totalText.AddValue(value);
        }
        // The hit's coefficient is turned into the font scale passed to Play.
        var scale = Param.CalcDamageFontScale(damageFontScaleCoef);
        yield return StartCoroutine(SpawnHitText(spawnerTable_.damages_[elem], localPosition, value.ToString(), scale));
        if (totalText != null) {
            totalText.HitTextEnd();
        }
    }

	IEnumerator SpawnHealText(Vector2 localPosition, int value) {
        yield return StartCoroutine(SpawnHitText(spawnerTable_.healHp_, localPosition, value.ToString()));
    }

    IEnumerator SpawnSpHealText(Vector2 localPosition, int value) {
        yield return StartCoroutine(SpawnHitText(spawnerTable_.healSp_, localPosition, value.ToString()));
    }

    IEnumerator SpawnSpDamageText(Vector2 localPosition, int value) {
        yield return StartCoroutine(SpawnHitText(spawnerTable_.damageSp_, localPosition, value.ToString()));
    }

	IEnumerator SpawnMissText(Vector2 localPosition) {
        // The miss sound plays as the text spawns, and the miss text is passed null because the
        // prefab carries its own visual.
        AudioManager.PlaySe(Se.SMiss, 6);
        yield return StartCoroutine(SpawnHitText(spawnerTable_.miss_, localPosition, null));
    }

    /// <summary>
    /// The effect type is tested in a fixed order (HP heal, HP damage, SP heal, SP damage) and only
    /// the first match spawns. A type matching none of these shows nothing.
    /// </summary>
    public void SpawnHitText(BattleHitInfo<BattleAvatarModel> hitInfo) {
        var localPosition = WorldToLocalPoint(hitInfo.HitPosition);
        if (CommandProperty.IsHpHealTextCommand(hitInfo.CommandEffectType)) {
            StartCoroutine(SpawnHealText(localPosition, hitInfo.Amount));
        }
        else if (CommandProperty.IsHpDamageTextCommand(hitInfo.CommandEffectType)) {
            StartCoroutine(SpawnDamageText(localPosition, hitInfo.Amount, hitInfo.CommandData, hitInfo.Attacker, hitInfo.Reciever, hitInfo.DamageFontScaleCoef));
        }
        else if (CommandProperty.IsSpHealTextCommand(hitInfo.CommandEffectType)) {
            StartCoroutine(SpawnSpHealText(localPosition, hitInfo.Amount));
        }
        else if (CommandProperty.IsSpDamageTextCommand(hitInfo.CommandEffectType)) {
            StartCoroutine(SpawnSpDamageText(localPosition, hitInfo.Amount));
        }
    }

    public void SpawnMissText(Vector3 hitPoint) {
        var localPosition = WorldToLocalPoint(hitPoint);
        StartCoroutine(SpawnMissText(localPosition));
    }

    public void SpawnHealText(Vector3 hitPoint, int amount) {
        var localPosition = WorldToLocalPoint(hitPoint);
        StartCoroutine(SpawnHealText(localPosition, amount));
    }

    public void FinishTotalDamageTexts() {
        spawnerTable_.FinishTotalDamage();
    }

    /// <summary>
    /// Returns Vector2.zero outside a battle, so texts spawned then appear at the rect's anchor.
    /// </summary>
    Vector2 WorldToLocalPoint(Vector3 fieldWorldPosition) {
        if (!Battle.Available) return Vector2.zero;
        return BattleHud.FieldPositionToAnchoredPosition(fieldWorldPosition, CachedRect);
    }
}
