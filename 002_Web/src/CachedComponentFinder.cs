using UnityEngine;

/// <summary>
/// Finds a component by a path below a root (an empty path is the root itself) and keeps it, so
/// later calls return the same component without searching. A failed search is tried again.
/// </summary>
public class CachedComponentFinder<T> where T : Component
{
    private readonly string path_;
    private T cached_;

    public CachedComponentFinder()
        : this(string.Empty)
    {
    }

    public CachedComponentFinder(string path)
    {
        path_ = path;
    }

    public T GetComponent(Component root)
    {
        if (cached_ == null) cached_ = FindChild(root).N(t => t.GetComponent<T>());
        return cached_;
    }

    public T GetComponent(GameObject root)
    {
        return GetComponent(root.N(r => r.transform));
    }

    public T GetComponentInChildren(Component root)
    {
        if (cached_ == null) cached_ = FindChild(root).N(t => t.GetComponentInChildren<T>());
        return cached_;
    }

    public T GetComponentInChildren(GameObject root)
    {
        return GetComponentInChildren(root.N(r => r.transform));
    }

    /// <summary>
    /// Adds the component to the child found when it has none.
    /// </summary>
    public T GetOrAddComponent(Component root)
    {
        if (cached_ == null) cached_ = FindChild(root).N(t => t.gameObject.GetOrAddComponent<T>());
        return cached_;
    }

    public T GetOrAddComponent(GameObject root)
    {
        return GetOrAddComponent(root.N(r => r.transform));
    }

    /// <summary>
    /// Searches the whole scene: the first T, or the T on the object named by the path.
    /// </summary>
    public T Find()
    {
        if (cached_ == null)
        {
            cached_ = string.IsNullOrEmpty(path_)
                ? Object.FindObjectOfType<T>()
                : GameObject.Find(path_).N(g => g.GetComponent<T>());
        }
        return cached_;
    }

    public void ClearChache()
    {
        cached_ = null;
    }

    private Transform FindChild(Component root)
    {
        if (root == null) return null;
        return string.IsNullOrEmpty(path_) ? root.transform : root.transform.Find(path_);
    }
}
