/*
 * Animates enemy drops. For each entry it spawns money effects first, then item and likability
 * effects together. Each effect flies from the enemy to near its shadow, fades, then goes back to
 * its spawner. SpanwDrop starts one WaitForSpawnDrop per entry in parallel and ends when every
 * entry has finished. Parameters come from the BattleUIEffectManager singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DropEffectFactory : MonoBehaviour {

	private enum DrawOrder {
		Zenny,
		Item,
		Likability,
	}
	/// <summary>
	/// Local z is the order index times this negative coefficient, so later DrawOrder members get a
	/// more negative z.
	/// </summary>
	private static readonly float orderCoef_ = -1f / EnumEx.ValueNum<DrawOrder>();



	private static BattleUIEffectParameter Param {
		get {
			return SingletonBehaviour<BattleUIEffectManager>.Instance.N(i => i.Param);
		}
	}

	private GameObject Spawn(Spawner spawner, DrawOrder order) {
		GameObject obj = spawner.Spawn();
		obj.transform.SetParent(transform, false);
		obj.transform.SetLocalPosZ((int)order * orderCoef_);
		return obj;
	}
	private void Recall(Spawner spawner, GameObject obj) {
		spawner.Recall(obj);
	}

	private OrbitEdgeConstant GetEdge(BattleModelTransform target, float moveRate) {
		// The start point is randomized around the target. The end point is the shadow position,
		// offset at random by up to moveRate × half the image width horizontally and by
		// DropEndPointRandomHeight vertically.
		Vector2 oldPos = target.Tr.GetPos2D() + Param.DropStartPointRandomValue.Chain(e => RandomUtility.RangeVector(-e, e));
		float addHeight = Param.DropEndPointRandomHeight.Chain(e => RandomUtility.Range(-e, e));
		float addWidth = (moveRate * target.CharaImageHalfSize.x).Chain(e => RandomUtility.Range(-e, e));
		Vector2 newPos = target.ShadowPos.GetPos2D() + new Vector2(addWidth, addHeight);
		return new OrbitEdgeConstant(oldPos, newPos);
	}

	private IEnumerator WaitForSpawn(Spawner spawner, DrawOrder order, Orbit2D orbit, BattleModelTransform target, float moveRate) {
		OrbitEdgeConstant edge = GetEdge(target, moveRate);
		GameObject obj = Spawn(spawner, order);
		SpriteRenderer sp = obj.GetComponent<SpriteRenderer>();
		if (sp != null) {
			// The fade below leaves alpha at 0 before Recall, so alpha is reset to 1 here.
			sp.color = sp.color.PutA(1);
		}
		foreach (Vector2 pos in orbit.Calc(edge, Param.DropOrbitTime)) {
			obj.transform.SetPos2D(pos);
			yield return null;
		}
		if (sp != null) {
			yield return this.WaitForSeconds(Param.DropAlphaTime, n => {
				sp.color = sp.color.PutA(1 - n);
			});
		}
		Recall(spawner, obj);
	}

	private IEnumerator WaitForSpawnZenny(BattleModelTransform target, int zenny) {
		if (zenny <= 0) { yield break; }

		int num = Param.GetDropZennyEffectNum(zenny);
		float interval = Param.DropZennyGenerateInterval;
		// Sets how many spawns happen per interval wait. Example: num 10, interval 0.1 and total
		// 0.5 give a threshold of 2. That means a wait after every 2 spawns, so 5 waits of 0.1 s
		// each, 0.5 s in all.
		float threasold = num * interval / Param.DropZennyTotalGenerateTime;
		float remain = threasold;

		foreach (int _ in Enumerable.Range(0, num)) {
			this.StartCoroutine(
				WaitForSpawn(Param.DropZennySpawner, DrawOrder.Zenny, Param.DropZennyOrbit, target, Param.DropZennyMoveRate),
					(Action)BattleHud.UpdateZennyTextOrSkip);
			remain--;
			if (remain <= 0) {
				remain += threasold;
				yield return new WaitForSeconds(interval);
			}
		}
	}

	private IEnumerator WaitForSpawnItem(BattleModelTransform target, int num) {
		int remain = num;
		foreach (int _ in Enumerable.Range(0, num)) {
			this.StartCoroutine(
				WaitForSpawn(Param.DropTreasureSpawner, DrawOrder.Item, Param.DropItemOrbit, target, Param.DropItemMoveRate), () => {
					remain -= 1;
					BattleHud.UpdateDropItemTextOrSkip();
				});
		}
		// remain drops as each item effect's callback runs; with num 0 the wait ends at once.
		yield return new WaitWhile(() => remain > 0);
	}

	private IEnumerator WaitForSpawnLikability(BattleModelTransform target, bool likabilityUp) {
		if (!likabilityUp) yield break;

		OrbitEdgeConstant edge = GetEdge(target, Param.DropItemMoveRate);
		GameObject effect = Spawn(Param.DropLikabilitySpawner, DrawOrder.Likability);
		effect.transform.SetPos2D(edge.Start);

		ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
		// The effect is recalled only after none of its particle systems is alive.
		yield return new WaitWhile(() => particles.Any(p => p.IsAlive()));
		Recall(Param.DropLikabilitySpawner, effect.gameObject);
	}

	public IEnumerator WaitForSpawnDrop(BattleModelTransform target, int zenny, int itemDropNum, bool likabilityUp) {
		yield return WaitForSpawnZenny(target, zenny);
		// Runs items and likability in parallel, after all money effects have been spawned.
		yield return this.StartCoroutineZip(
			WaitForSpawnItem(target, itemDropNum),
			WaitForSpawnLikability(target, likabilityUp)
		);
    }

	public IEnumerator SpanwDrop(List<EnemyDropItem<BattleAvatarModel>> dropList) {
		if (dropList.IsNullOrEmpty()) yield break;

		BattleHud hud = SingletonBehaviour<Battle>.Instance.HudManager;
		int remain = dropList.Count;
		foreach (EnemyDropItem<BattleAvatarModel> d in dropList) {
			this.StartCoroutine(
				WaitForSpawnDrop(d.aragami_.Model.Transform, d.zenny_, d.itemDropNum_, d.likabilityUp_),
				() => remain--);
		}

		yield return new WaitWhile(() => remain > 0);
	}
}
