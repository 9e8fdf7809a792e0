/*
 * Singleton that holds the test command master and the parent transforms for bullets and hit
 * effects. It creates a hit effect at a given 2D point, and the static entry does nothing while no
 * instance exists.
 */
using UnityEngine;

public class BulletEffectTestRuler : SingletonBehaviour<BulletEffectTestRuler>
{
    /// <summary> テスト用コマンドマスター. </summary>
    public CommandMasterData commandData_;

    public Transform hitHolder_;
    public Transform bulletHolder_;

    public static CommandMasterData MasterData { get { return Instance.commandData_; } }

    public static void SpawnHitEffect(Vector2 pos)
    {
        if (Instance == null)
            return;
        Instance.SpawnHit(pos);
    }

    private void SpawnHit(Vector2 pos)
    {
        var hitObj = Instantiate(BulletEffectTestParameter.HitPrefab);
        // Adds the auto-destroy component if the prefab lacks one, then starts it.
        var hit = hitObj.GetOrAddComponent<BattleAutoDestroyEffect>();
        hit.Execute();
        // Passing false keeps the prefab's local transform under the holder; the position is set
        // afterwards.
        hitObj.transform.SetParent(hitHolder_,false);
        hitObj.transform.SetPos2D(pos);
    }
}
