// Stand-in for UnityEngine.LineRenderer: the points and widths of a drawn line (nothing is drawn).
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] positions_ = new Vector3[0];

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return positions_.Length; }
            set { System.Array.Resize(ref positions_, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions_.Length && i < positions.Length; ++i) positions_[i] = positions[i];
        }
    }
}
