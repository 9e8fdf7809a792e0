// Stand-in for UnityEngine.GUI: the immediate-mode GUI's skin.
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
    }
}
