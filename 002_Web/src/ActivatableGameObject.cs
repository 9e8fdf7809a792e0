/*
 * Adapts a GameObject to IActivatable so ActivatableStorage can pool it, with every call acting on
 * the wrapped object I.
 */
using UnityEngine;

/// <summary>
/// A GameObject as an IActivatable.
/// </summary>
public class ActivatableGameObject : IActivatable
{
    public ActivatableGameObject(GameObject instance)
    {
        I = instance;
    }

    public GameObject I { get; private set; }

    public virtual void SetActive(bool enable)
    {
        I.SetActive(enable);
    }

    public virtual bool GetActive()
    {
        // activeSelf is the object's own flag, whatever its parents' state.
        return I.activeSelf;
    }

    public virtual void Destroy()
    {
        Object.Destroy(I);
    }
}
