using UnityEngine;
using starling;

/// <summary>
/// Instantiates a loaded prefab under a parent on first use and returns that instance afterwards.
/// </summary>
public class ObjectInstantiator<T> where T : Object
{
    private readonly CachedObject<T> prefab_;
    private readonly bool worldPositionStays_;
    private readonly bool removeCloneSuffix_;
    private T instance_;

    public ObjectInstantiator(string path, ResourceLoader.DataFolder folder, bool worldPositionStays = true, bool removeCloneSuffix = false)
    {
        prefab_ = new CachedObject<T>(path, folder);
        worldPositionStays_ = worldPositionStays;
        removeCloneSuffix_ = removeCloneSuffix;
    }

    public T I(Transform parent)
    {
        if (instance_ == null) instance_ = prefab_.Instantiate(parent, worldPositionStays_, removeCloneSuffix_);
        return instance_;
    }
}
