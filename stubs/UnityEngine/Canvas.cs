// Stand-in for UnityEngine.Canvas: the root of a UI and how it is drawn (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        // A prefab sets it by path (the engine's own serialised name is m_Camera).
        public Camera worldCamera_;
        public Camera worldCamera { get { return worldCamera_; } set { worldCamera_ = value; } }

        public RenderMode renderMode { get; set; }

        public bool pixelPerfect { get; set; }
    }
}
