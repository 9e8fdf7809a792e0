/*
 * Holds what every gacha performance shares: a new RectTransform root under the given parent, the
 * detail root object, and a completion flag that subclasses set from their Update.
 */
using UnityEngine;

public abstract class MenuGachaPerformanceBase
{
    public MenuGachaPerformanceBase(
        Transform parent,
        string name,
        GameObject detailRootObject)
    {
        IsComplete = false;

        GameObject root = new GameObject(name);
        Root = root.AddComponent<RectTransform>();
        Root.SetParent(parent);
        Root.localPosition = Vector3.zero;
        Root.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        DetailRootObject = detailRootObject;
    }

    public abstract void Update();
    public bool IsComplete
    {
        get;
        protected set;
    }
    public Transform Root
    {
        get;
        private set;
    }
    public GameObject DetailRootObject
    {
        get;
        private set;
    }

    # region public method
    /// <summary>
    /// Root is null afterwards, so this expects to be called once per performance.
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(Root.gameObject);
        Root = null;

        IsComplete = false;
    }
    # endregion
}
