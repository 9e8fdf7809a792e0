// Stand-in for UnityEngine.UI.Outline: a Shadow drawn round all four sides.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
