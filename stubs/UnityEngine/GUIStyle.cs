// Stand-in for UnityEngine.GUIStyle: the look of an immediate-mode GUI control (nothing is drawn).
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
        }

        public int fontSize { get; set; }
    }
}
