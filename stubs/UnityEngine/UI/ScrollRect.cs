// Stand-in for UnityEngine.UI.ScrollRect: keeps its content, scroll directions and normalized position (nothing scrolls).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public RectTransform content;

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public MovementType movementType { get; set; } = MovementType.Elastic;

        public float elasticity { get; set; } = 0.1f;

        public float verticalNormalizedPosition { get; set; }

        // Nothing scrolls, so there is no motion to stop.
        public void StopMovement()
        {
        }
    }
}
