// Stand-in for UnityEngine.UI.VertexHelper: a Graphic's vertices and triangles, read and written as a triangle stream.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> vertices_ = new List<UIVertex>();
        readonly List<int> indices_ = new List<int>();

        public void Clear()
        {
            vertices_.Clear();
            indices_.Clear();
        }

        // Three vertices per triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in indices_) stream.Add(vertices_[index]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (var vertex in verts) {
                indices_.Add(vertices_.Count);
                vertices_.Add(vertex);
            }
        }
    }
}
