// Stand-in for UnityEngine.Mesh: vertices, their uvs and colours, and the indices joining them.
namespace UnityEngine
{
    /// <summary>
    /// Stores mesh arrays only; SetIndices ignores topology and submesh, unlike Unity.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public Color[] colors { get; set; } = new Color[0];

        int[] indices_ = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            indices_ = new int[0];
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            indices_ = (int[])indices.Clone();
        }
    }
}
