/*
 * Outline variant that draws copyCount_ offset copies of a Text or Image mesh, spaced evenly
 * around an ellipse.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

// TextでもImageでも対応したアウトライン
[AddComponentMenu("UI/Effects/RichOutline", 16)]
public class RichOutline : Outline {
	public int copyCount_ = 16;

	protected override void Start()
	{
		base.Start();
	}

	static List<UIVertex> vertsPool_;

	/// <summary>
	/// 元の頂点の周囲に影の複製を追加してメッシュを変更する。
	/// </summary>
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		if (vertsPool_ == null) {
			vertsPool_ = new List<UIVertex>();
		} else {
			vertsPool_.Clear();
		}
		vh.GetUIVertexStream(vertsPool_);

		ModifyVerticesSub(vertsPool_);

		vh.Clear();
		vh.AddUIVertexTriangleStream(vertsPool_);
	}

	private void ModifyVerticesSub(List<UIVertex> verts) {
		int start = 0;
		int end = verts.Count;
		for (int i = 0; i < copyCount_; i++) {
			var dx = Mathf.Sin(2 * Mathf.PI * i / copyCount_) * effectDistance.x;
			var dy = Mathf.Cos(2 * Mathf.PI * i / copyCount_) * effectDistance.y;
			// Each pass offsets the vertices from start onward and appends unshifted copies, which
			// become the next pass's range; with copyCount_ 16, i = 4 gives an angle of π/2, so dx
			// equals effectDistance.x and dy is 0.
			this.ApplyShadow(verts, effectColor, start, verts.Count, dx, dy);
			start = end;
			end = verts.Count;
		}
	}
}
