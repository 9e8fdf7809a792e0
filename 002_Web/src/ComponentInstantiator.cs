using UnityEngine;

/// <summary>
/// Instantiates a prefab under a parent on first use and returns its T from then on.
/// </summary>
public class ComponentInstantiator<T> where T : Component
{
    private readonly ObjectInstantiator<GameObject> instantiator_;
    private T component_;

    public ComponentInstantiator(string path, ResourceLoader.DataFolder folder, bool worldPositionStays = true, bool removeCloneSuffix = false)
    {
        instantiator_ = new ObjectInstantiator<GameObject>(path, folder, worldPositionStays, removeCloneSuffix);
    }

    public T I(Transform parent)
    {
        if (component_ == null) component_ = instantiator_.I(parent).GetComponent<T>();
        return component_;
    }
}
