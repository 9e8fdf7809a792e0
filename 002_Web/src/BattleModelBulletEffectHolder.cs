/*
 * Fires bullet effects from this holder toward targets and reports each hit point through a
 * callback. Pooled spawners are cached per prefab name. GenerateBullets starts one ShotBullet
 * coroutine per target for each hit round. Each shot either flies an instance along the orbit
 * chosen for the command's bullet move type, or hits at once when no instance or effect manager is
 * available. HasBulletEffect and WaitForDestroyAllBullet let callers wait until every bullet has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class BattleModelBulletEffectHolder : MonoBehaviour
{
    private BulletSpawn factory_ = new BulletSpawn();

    private BattleEffectManager BulletMgr { get { return Battle.GetEffectManager(); } }

    public bool HasBulletEffect
    {
        // True while any child of this transform is active, or while any cached spawner still
        // holds an active object.
        get { return transform.HasActiveChild() || factory_ != null && factory_.HasCache(); }
    }

    public IEnumerator WaitForDestroyAllBullet()
    {
        // The spawner table is cleared and the children destroyed only after every bullet has gone
        // inactive. In-flight shots therefore finish, and they recall through the spawner
        // reference they already hold.
        yield return new WaitWhile(() => HasBulletEffect);
        factory_.Clear();
        transform.DestroyChildren();
    }

    private IEnumerator ShotBullet(BattleAvatar<BattleAvatarModel> target, BattleCommandData command, Vector2 start, Spawner spawner, Action<BattleAvatar<BattleAvatarModel>, BattleCommandData, Vector3> onComplete)
    {
        var destination = target.Model.transform;
        var delta = target.Model.GetHitPosRandomOffset(command.EffectData.HitEffectPositionSizeRate);
        Action<Vector3> execute = p => onComplete(target, command, p);

        // spawner is null when the command has no bullet prefab. In that case no instance exists
        // and the hit resolves immediately.
        var bulletInstance = spawner == null ? null : spawner.Spawn(transform, true);

        // If an instance was spawned but the effect manager is missing, the instance is handed
        // back to the pool at once. The hit is still delivered at the target's position plus a
        // random offset.
        if (bulletInstance == null || BulletMgr==null)
        {
            if (bulletInstance != null)
            {
                spawner.Recall(bulletInstance);
            }
            // 弾が無い場合は対象の座標にヒットさせる
            execute(destination.position + (Vector3)delta);
            yield break;
        }

        var orbitter = BulletMgr.GetBattleBullet(command.EffectData.BulletMoveType);
        // The orbit is responsible for calling execute with the hit point. This coroutine only
        // returns it to the pool after the movement finishes.
        yield return StartCoroutine(orbitter.MoveBullet(bulletInstance, command, start, destination, delta, execute));

        if (spawner != null)
        {
            spawner.Recall(bulletInstance);
        }
    }

    public IEnumerator GenerateBullets(List<BattleAvatar<BattleAvatarModel>> targets, BattleCommandData command, Action<BattleAvatar<BattleAvatarModel>, BattleCommandData, Vector3> onBulletHit)
    {
        var spawner = factory_.GetSpawner(command.EffectData.BulletPrefab);

        // Independent-hit effect types fire a single round no matter what HitNum says. For
        // example, HitNum 3 with 2 targets starts 6 shots across 3 rounds, unless the effect type
        // is independent, which gives 2 shots in 1 round.
        var hitNum = CommandProperty.IndependHitNum(command.Data.EffectType) ? 1 : command.Data.HitNum;
        for (int i = 0; i < hitNum; i++)
        {
            foreach (var target in targets)
            {
                // Shots are started without being awaited, so all targets in a round fly at the
                // same time. The method can return while bullets are still in flight.
                StartCoroutine(ShotBullet(target, command, transform.position, spawner, onBulletHit));
            }

            if (command.EffectData.BulletPrefab != null)
            {
				var parameter = Battle.GetParameter();
				var se = parameter != null ? parameter.GetBulletEffectSe(command.EffectData.BulletPrefab.name) : null;
				if (se != null)
				{
					// 弾SE
					AudioManager.PlaySe(se.seName_, 3);
				}
            }

            // The interval also follows the last round, so the method ends one interval after the
            // final shots start.
            yield return new WaitForSeconds(command.EffectData.HitEffectInterVal);
        }
    }

    /// <summary>
    /// 弾エフェクトに対応するSpawnerの管理
    /// </summary>
    private class BulletSpawn
    {
        private Dictionary<string, Spawner> spawnerTable_ = new Dictionary<string, Spawner>();

        public Spawner GetSpawner(GameObject prefab)
        {
            if (prefab == null)
            {
                return null;
            }

            // Spawners are keyed by prefab name. Two different prefabs with the same name share
            // one pool, and the pool is created with 30 passed to Spawner.Create.
            if (!spawnerTable_.ContainsKey(prefab.name))
            {
                spawnerTable_[prefab.name] = Spawner.Create(prefab, 30);
            }

            return spawnerTable_[prefab.name];
        }

        public bool HasCache()
        {
            return spawnerTable_.Values.Any(s => s.AnyInCache(a => a.activeSelf));
        }

        public void Clear()
        {
            spawnerTable_.Clear();
        }
    }
}
