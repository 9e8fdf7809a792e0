/*
 * Each time the map synchronises, draws two debug grids over the action point grid region: one
 * covering the whole region and a red one over the last screen rectangle of cells.
 */
using UnityEngine;


public class MapDebugGrid : MapFieldSynchronizer
{
	public MapDebugGrid()
	{
	}

	private DebugGrid Grid { get; set; }
	private DebugGrid ActiveGrid { get; set; }

	void Start()
	{
		Grid = CreateGrid("Grid", 0.1f);
		ActiveGrid = CreateGrid("ActiveGrid", 0.2f);
	}

	private DebugGrid CreateGrid(string name, float zOffset)
	{
		var go = new GameObject(name, typeof(DebugGrid));
		go.transform.SetParent(transform, false);
		go.transform.SetPosZ(transform.position.z - zOffset);
		return go.GetComponent<DebugGrid>();
	}

	protected override void Sync()
	{
		base.Sync();

		if (!MapField.Available || !ActionPointManager.Initialized)
			return;

		GridRegion<MapActionPoint> gr = ActionPointManager.Instance.ApGridRegion;
		if (gr == null)
			return;

		// チェック用のグリッド
		Rect rect = gr.RegionLocalRect;
		Grid.ReGrid(rect, gr.GridWidth, gr.GridHeight);

		// チェック済みのグリッド
		Point<int> gridRectSize = gr.GridRect.Size;
		RectInt activeScreenRect = gr.LastScreenRect;
		// step is one cell's size; e.g. a 100-wide rect over 10 columns gives 10, so a screen rect
		// starting at column 2 and 4 cells wide spans 20 to 60 from rect.min in x.
		var step = new Vector2(rect.width / gridRectSize.x_, rect.height / gridRectSize.y_);
		var activeRect = new Rect(rect.min + Vector2.Scale(step, activeScreenRect.Min.ToVector2()),
			Vector2.Scale(step, activeScreenRect.Size.ToVector2()));
		if (ActiveGrid != null)
		{
			ActiveGrid.ReGrid(activeRect, activeScreenRect.Width, activeScreenRect.Height);
			ActiveGrid.GridColor = Color.red;
		}
	}
}
