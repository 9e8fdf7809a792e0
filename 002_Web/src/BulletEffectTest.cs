/*
 * Fires test bullets on a timer. Once per configured interval, Update copies the move time
 * coefficient, interval and move type from the parameter singleton into the ruler's command
 * master. It then builds a command with no actor and shoots one bullet from this object's 2D
 * position at each target. Each bullet is created under the ruler's bullet holder and moved by the
 * effect manager's mover for the move type. It is destroyed when the move ends, and the hit
 * callback spawns a hit effect at the reported point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// 以下、暫定.

public class BulletEffectTest : MonoBehaviour
{
    [SerializeField]
    protected Transform[] targets_;

    private BattleEffectManager manager_;

    private CommandData command_;

    /// <summary>
    /// Starting far in the past lets the first Update fire at once.
    /// </summary>
    private float lastSpawnTime = -1000.0f;

    CommandMasterData Master { get { return BulletEffectTestRuler.MasterData; } }

    void Awake()
    {
        manager_ = FindObjectOfType<BattleEffectManager>();
    }

    BattleCommandData Create(CommandMasterData master)
    {
        var comData = new CommandData(master, new CommandNoUserStatus(Element.Fire, 10), CommandProperty.CommandType.Basic, false);
        return BattleCommandData<CommandData>.LoadNoActorCommand(comData);
    }

    IEnumerator Shot(Transform target, BattleCommandData command, Vector2 start, Vector2 delta, Action<Vector3> onComplete)
    {
        var bullet = Instantiate(BulletEffectTestParameter.BulletPrefab
                               , BulletEffectTestRuler.Instance.bulletHolder_
                               , true);

        // The mover is looked up again for every shot, so a change to the move type takes effect
        // on the next spawn.
        var mover = manager_.GetBattleBullet(Master.BulletMoveType);
        yield return StartCoroutine(mover.MoveBullet(bullet, command, start, target, delta, onComplete));

        // The bullet may already be gone when the move ends; Unity's null check covers a destroyed
        // object.
        if (bullet != null)
            Destroy(bullet);
    }

    public void Spawn(BattleCommandData command)
    {
        foreach (var t in GetTargets())
        {
            StartCoroutine(Shot(t, command, transform.GetPos2D(), Vector2.zero, OnHit));
        }
    }

    private void OnHit(Vector3 hitPoint)
    {
        BulletEffectTestRuler.SpawnHitEffect(hitPoint);
    }

    protected virtual Transform[] GetTargets()
    {
        return targets_;
    }

    private void Update()
    {
        // Example: with an interval of 0.5 and a last spawn at 2.0, nothing fires until Time.time
        // reaches 2.5.
        if (lastSpawnTime + BulletEffectTestParameter.BulletInterval > Time.time)
            return;

        // These writes change the shared master asset held by the ruler, so the next volley always
        // uses the current parameter values.
        Master.BulletMoveTimeCoef = BulletEffectTestParameter.BulletMoveTimeCoef;
        Master.HitEffectInterval = BulletEffectTestParameter.BulletInterval;
        Master.BulletMoveType = BulletEffectTestParameter.BulletMoveType;

        lastSpawnTime = Time.time;

        Spawn(Create(Master));
    }

    private void OnEnable()
    {
        // Enabling clears any bullets left under the holder.
        BulletEffectTestRuler.Instance.bulletHolder_.DestroyChildren();
    }
}
