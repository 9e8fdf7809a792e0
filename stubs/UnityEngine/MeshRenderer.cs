// Stand-in for UnityEngine.MeshRenderer: draws the mesh of its MeshFilter (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
