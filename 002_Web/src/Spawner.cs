using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A pool of copies of one prefab, set up in parameter assets. Spawn reuses an inactive copy or
/// makes one; at most cacheSize copies are kept, the ones made beyond that are destroyed on Recall.
/// </summary>
[Serializable]
public class Spawner
{
    [SerializeField]
    GameObject prefab_;

    [SerializeField]
    int cacheSize_ = 10;

    [NonSerialized]
    List<GameObject> cache_;

    List<GameObject> Cache
    {
        get
        {
            if (cache_ == null) cache_ = new List<GameObject>();
            // Copies destroyed with their parent (e.g. on a scene change) are forgotten.
            cache_.RemoveAll(o => o == null);
            return cache_;
        }
    }

    public static Spawner Create(GameObject prefab, int cacheSize)
    {
        return new Spawner { prefab_ = prefab, cacheSize_ = cacheSize };
    }

    public GameObject Spawn()
    {
        var ret = Cache.Find(o => !o.activeSelf);
        if (ret == null)
        {
            ret = Object.Instantiate(prefab_);
            if (Cache.Count < cacheSize_) Cache.Add(ret);
        }
        ret.SetActive(true);
        return ret;
    }

    public GameObject Spawn(Transform parent, bool worldPositionStays)
    {
        var ret = Spawn();
        ret.transform.SetParent(parent, worldPositionStays);
        return ret;
    }

    public void Recall(GameObject obj)
    {
        if (Cache.Contains(obj))
        {
            obj.SetActive(false);
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    public bool AnyInCache(Func<GameObject, bool> predicate)
    {
        return Cache.Exists(o => predicate(o));
    }
}
