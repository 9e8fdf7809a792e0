/*
 * Adapts a component to IActivatable so ActivatableStorage can pool it; activation and destruction
 * act on the component's whole GameObject, not only on the component.
 */
using UnityEngine;

/// <summary>
/// A component whose GameObject is the IActivatable.
/// </summary>
public class ActivatableObject<T> : IActivatable where T : Component
{
    public ActivatableObject(T instance)
    {
        I = instance;
    }

    public T I { get; private set; }

    public virtual void SetActive(bool enable)
    {
        I.gameObject.SetActive(enable);
    }

    public virtual bool GetActive()
    {
        return I.gameObject.activeSelf;
    }

    public virtual void Destroy()
    {
        Object.Destroy(I.gameObject);
    }
}
