/*
 * Graphic raycaster whose sortOrderPriority is the public priority_ field, default 0.
 */
using UnityEngine.UI;

public class CustomGraphicRaycaster : GraphicRaycaster
{
    public int priority_ = 0;

    public override int sortOrderPriority
    {
        get
        {
            return priority_;
        }
    }
}
