/*
 * Base for UI views. It looks up the RectTransform on first use and caches it. It also shows or
 * hides a tap-blocking overlay that is instantiated from a loaded resource the first time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public abstract class ViewBase : MonoBehaviour
{
    RectTransform cachedRectTransform_;
    public RectTransform CachedRectTransform
    {
        get
        {
            if (cachedRectTransform_ == null)
            {
                cachedRectTransform_ = GetComponent<RectTransform>();
            }
            return cachedRectTransform_;
        }
    }

    GameObject guard_;

    protected virtual Transform tapGuardParent { get { return transform; } }
    public virtual bool TapGuard
    {
        get
        {
            return guard_ != null && guard_.activeSelf;
        }
        set
        {
            // Setting false before any overlay exists creates nothing.
            if (guard_ == null && !value) { return; }
            if (guard_ == null)
            {
                guard_ = Instantiate(ResourceLoader.Load("BlackPlane", ResourceLoader.DataFolder.Root)) as GameObject;
                guard_.transform.SetParent(tapGuardParent, false);
                // Placed as the last child so it draws over the view's existing children. Zero
                // offsets make it fill the area set by its anchors.
                guard_.transform.SetAsLastSibling();
                var rt = guard_.GetComponent<RectTransform>();
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
            }
            guard_.SetActive(value);
        }
    }
}
