// Stand-in for UnityEngine.Canvas: the root of a UI and how it is drawn (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        public RenderMode renderMode { get; set; }

        public bool pixelPerfect { get; set; }
    }
}
