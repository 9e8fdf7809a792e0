/*
 * Checks object reuse. An activatable storage hands a recalled object back, active again and under
 * its parent. A spawner keeps only as many recalled objects as its cache size, and the others are
 * destroyed once a frame passes.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PoolTests
{
    [Fact]
    public void StoragesReuseRecalledObjectsAndDestroyTheOnesBeyondTheirCache()
    {
        EngineLoop.Reset();
        var parent = new GameObject("Parent").transform;
        var prefab = new GameObject("Icon");

        var storage = new ActivatableGameObjectStorage(prefab, parent, false);
        var first = storage.Spawn();
        var second = storage.Spawn();
        Assert.NotSame(first.I, second.I);
        storage.Recall(first);
        Assert.False(first.GetActive());
        Assert.Same(first, storage.Spawn());
        Assert.True(first.I.activeSelf);
        Assert.Same(parent, first.I.transform.parent);

        // With a cache of one, only kept survives the two recalls, and extra is gone after the
        // step.
        var spawner = Spawner.Create(prefab, 1);
        var kept = spawner.Spawn();
        var extra = spawner.Spawn();
        spawner.Recall(extra);
        spawner.Recall(kept);
        EngineLoop.Step();
        // Unity's overloaded == reports a destroyed object as null, which a plain null check on
        // the reference would miss.
        Assert.True(extra == null);
        Assert.False(spawner.AnyInCache(o => o.activeSelf));
        Assert.Same(kept, spawner.Spawn());
        Assert.True(spawner.AnyInCache(o => o.activeSelf));
    }
}
