/*
 * Recolours a UI graphic's mesh. ModifyMesh expands the mesh into a triangle vertex stream,
 * Gradation assigns each vertex a colour from its position in a six-vertex quad, and the mesh is
 * rebuilt from the recoloured stream.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach this script to the text to apply a vertical gradient.
/// </summary>
public class GradationTextColor : BaseMeshEffect
{
	[SerializeField] Color colorTop   = Color.white;
	[SerializeField] Color colorBottom= Color.white;

	const int OneSpriteVertex = 6;

	public Color ColorTop { get { return colorTop; } }
	public Color ColorBottom { get { return colorBottom; } }

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		var vertices = new List<UIVertex>();
		vh.GetUIVertexStream(vertices);

		Gradation(vertices);

		vh.Clear();
		vh.AddUIVertexTriangleStream(vertices);
	}

	private void Gradation(List<UIVertex> vertices)
	{
		// Each quad becomes two triangles, or six stream vertices, so the indices wrap with i % 6.
		// For example, vertex 8 takes index 2 and gets colorBottom; indices 0, 1 and 5 get
		// colorTop.
		var colors = new Color[OneSpriteVertex]{colorTop, colorTop, colorBottom, colorBottom, colorBottom, colorTop};
		for (var i = 0; i < vertices.Count; i++)
		{
			UIVertex vertex = vertices[i];
			vertex.color = colors[i % OneSpriteVertex];
			vertices[i]  = vertex;
		}
	}
}
