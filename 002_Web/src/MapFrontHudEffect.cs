/*
 * Spawns UI effects as children of the singleton instance at a 2D position and destroys them after
 * the time read from their animator or particles. One-shot effects get that wait at spawn; loop
 * effects are returned to the caller, who passes them to DirtyDestroy to be removed after their
 * remaining time.
 */
using System.Collections;
using UnityEngine;
using starling;

public class MapFrontHudEffect : SingletonBehaviour<MapFrontHudEffect>
{
    public static void SpawnAutoDestroyEffect(GameObject prefab, Vector2 worldPos)
    {
        // Without a live instance the effect is skipped.
        if (!IsValid)
        {
            return;
        }

        Instance.SpawnAutoDestroyEffectImpl(prefab, worldPos);
    }

    public static GameObject SpawnLoopEffect(GameObject prefab, Vector2 worldPos)
    {
        if (prefab == null)
        {
            return null;
        }

        var go = Instance.SpawnEffectImpl(prefab, worldPos);
        return go;
    }

    public static void DirtyDestroy(GameObject instance)
    {
        // Reads the time with the second argument true, where the one-shot path passes false.
        float time = AutoDestroyEffect.GetAnimatorOrParticleTime(instance.transform, true);

        Instance.StartCoroutine(Instance.WaitAndDestroy(instance, time));
    }

    public void SpawnAutoDestroyEffectImpl(GameObject prefab, Vector2 worldPos)
    {
        if (prefab == null)
        {
            return;
        }

        var go = SpawnEffectImpl(prefab, worldPos);

        float time = AutoDestroyEffect.GetAnimatorOrParticleTime(go.transform, false);

        StartCoroutine(WaitAndDestroy(go, time));
    }

    private GameObject SpawnEffectImpl(GameObject prefab, Vector2 worldPos)
    {
        if (prefab == null)
        {
            return null;
        }

        var go = GameObject.Instantiate(prefab, transform, false);
        // The clone is parented with worldPositionStays false and then moved to the given
        // position.
        go.transform.SetPos2D(worldPos);

        return go;
    }

    // 最低1秒きっちり待つ処理だったが、座標取得前に切りたかったのでAutoDestroyとは分けた
    private IEnumerator WaitAndDestroy(GameObject instance, float time)
    {
        yield return new WaitForSeconds(time);
        GameObject.Destroy(instance);
    }
}
