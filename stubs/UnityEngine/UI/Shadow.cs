// Stand-in for UnityEngine.UI.Shadow: adds an offset, recoloured copy of a Graphic's vertices.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

        // No mesh is drawn, so the plain shadow leaves it as it is.
        public override void ModifyMesh(VertexHelper vh)
        {
        }

        // Inserts before verts[start..end) a copy moved by (x, y) in the given colour, its alpha scaled by each vertex's own.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; ++i) {
                UIVertex vt = verts[i];
                verts.Add(vt);
                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                Color32 newColor = color;
                newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }
    }
}
