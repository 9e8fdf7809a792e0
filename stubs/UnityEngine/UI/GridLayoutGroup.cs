// Stand-in for UnityEngine.UI.GridLayoutGroup: the grid's cell size, spacing and constraint (no layout is computed).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight
        }

        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        public Corner startCorner { get; set; }

        public Axis startAxis { get; set; }

        public Constraint constraint { get; set; }

        /// <summary>
        /// Stores any value, while Unity raises values below 1 to 1.
        /// </summary>
        public int constraintCount { get; set; } = 2;
    }
}
