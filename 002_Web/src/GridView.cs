/*
 * Gives a scroll view the ScrollRect found on this object and the GridLayoutGroup found on that
 * ScrollRect's content, each looked up through a CachedComponentFinder.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class GridView : ViewBase
{
    CachedComponentFinder<ScrollRect> cachedScrollRect_ = new CachedComponentFinder<ScrollRect>(string.Empty);
    CachedComponentFinder<GridLayoutGroup> cachedGrid_ = new CachedComponentFinder<GridLayoutGroup>(string.Empty);

    public ScrollRect CachedScrollRect
    {
        get { return cachedScrollRect_.GetComponent(transform); }
    }

    public GridLayoutGroup CachedGrid
    {
        get { return cachedGrid_.GetComponent(CachedScrollRect.content); }
    }
}
