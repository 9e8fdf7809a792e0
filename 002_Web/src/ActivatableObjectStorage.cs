using UnityEngine;

/// <summary>
/// A pool of copies of a component prefab under one parent.
/// </summary>
public class ActivatableObjectStorage<T> : ActivatableStorage<ActivatableObject<T>> where T : Component
{
    public ActivatableObjectStorage(T prefab, Transform parent)
        : base(() => new ActivatableObject<T>(Object.Instantiate(prefab, parent, false)))
    {
    }
}
