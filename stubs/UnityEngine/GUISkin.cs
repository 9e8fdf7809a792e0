// Stand-in for UnityEngine.GUISkin: the styles of the immediate-mode GUI controls.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }
}
