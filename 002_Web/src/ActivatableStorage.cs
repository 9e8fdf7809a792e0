using System;
using System.Collections.Generic;

/// <summary>
/// A pool of activatables. Spawn reuses a recalled one or makes a new one with the factory, and
/// activates it; Recall deactivates it and keeps it for the next Spawn. At most cacheSize recalled
/// ones are kept (-1: no limit); the rest are destroyed.
/// </summary>
public class ActivatableStorage<T> where T : IActivatable
{
    private readonly Func<T> factory_;
    private readonly int cacheSize_;
    private readonly List<T> spawned_ = new List<T>();
    private readonly Stack<T> cache_ = new Stack<T>();

    public ActivatableStorage(Func<T> factory, int cacheSize = -1)
    {
        factory_ = factory;
        cacheSize_ = cacheSize;
    }

    public T Spawn()
    {
        var item = cache_.Count > 0 ? cache_.Pop() : factory_();
        spawned_.Add(item);
        item.SetActive(true);
        return item;
    }

    /// <summary>
    /// Does nothing for an item this storage did not spawn or already has back.
    /// </summary>
    public void Recall(T item)
    {
        if (!spawned_.Remove(item)) return;
        item.SetActive(false);
        if (cacheSize_ < 0 || cache_.Count < cacheSize_)
        {
            cache_.Push(item);
        }
        else
        {
            item.Destroy();
        }
    }

    public void RecallAll()
    {
        foreach (var item in spawned_.ToArray()) Recall(item);
    }
}
