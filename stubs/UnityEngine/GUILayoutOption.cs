// Stand-in for UnityEngine.GUILayoutOption: a size option of an immediate-mode GUI control.
namespace UnityEngine
{
    public class GUILayoutOption
    {
    }
}
