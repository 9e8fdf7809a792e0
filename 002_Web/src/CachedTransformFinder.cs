using UnityEngine;

/// <summary>
/// Finds the Transform at a path below a root and keeps it for later calls.
/// </summary>
public class CachedTransformFinder
{
    private readonly CachedComponentFinder<Transform> finder_;

    public CachedTransformFinder(string path)
    {
        finder_ = new CachedComponentFinder<Transform>(path);
    }

    public Transform I(Component root)
    {
        return finder_.GetComponent(root);
    }
}
