// Stand-in for UnityEngine.Renderer: the base of the components that draw (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }
    }
}
