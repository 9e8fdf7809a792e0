using UnityEngine;

/// <summary>
/// A pool of copies of a prefab under one parent.
/// </summary>
public class ActivatableGameObjectStorage : ActivatableStorage<ActivatableGameObject>
{
    public ActivatableGameObjectStorage(GameObject prefab, Transform parent, bool worldPositionStays)
        : base(() => new ActivatableGameObject(Object.Instantiate(prefab, parent, worldPositionStays)))
    {
    }
}
