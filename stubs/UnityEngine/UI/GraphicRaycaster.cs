// Stand-in for UnityEngine.UI.GraphicRaycaster: marks a canvas as hit by pointer raycasts, in priority order.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }
    }
}
