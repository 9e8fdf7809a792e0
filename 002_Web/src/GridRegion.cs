/*
 * Splits a playable region, measured in the parent transform's local units, into a grid of cells
 * and tracks which cells the map camera's view covers. The constructor converts metres to local
 * units and sizes the cells so they tile the region exactly. GetIndexOf turns a local position
 * into a cell index. GetScreenRectI projects the four screen corners into the parent's space and
 * takes their bounding cell rectangle. Update compares that rectangle with LastScreenRect, reports
 * the cells that left and entered the view, and stores the new rectangle. The generic subclass
 * keeps a lazily created element list per cell and answers cell and rectangle queries against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridRegion
{
	//--------
	// フィールド
	//--------
	private Vector2 meter2LocalUnit_;
	private Vector2 localUnit2Meter_;

	//--------
	// プロパティ
	//--------
	public Rect RegionLocalRect { get; private set;}
	public RectInt GridRect { get; private set;}
	public int GridWidth { get { return GridRect.Width; } }
	public int GridHeight { get { return GridRect.Height; } }
	public Vector2 CellSize { get; private set;}
	private Vector2 InvertCellSize { get; set;}
	public RectInt LastScreenRect { get; private set;}
	private Transform Parent { get; set; }
	public static Vector2 ScreenLBWorldPos { get { return MapBody.GetMapCamera().ScreenToWorldPoint(CameraUtility.GameScreenLB); } }
	public static Vector2 ScreenRTWorldPos { get { return MapBody.GetMapCamera().ScreenToWorldPoint(CameraUtility.GameScreenRT); } }
	public static Vector2 ScreenLTWorldPos { get { return MapBody.GetMapCamera().ScreenToWorldPoint(CameraUtility.GameScreenLT); } }
	public static Vector2 ScreenRBWorldPos { get { return MapBody.GetMapCamera().ScreenToWorldPoint(CameraUtility.GameScreenRB); } }

	//--------
	// public関数
	//--------
	public GridRegion(PlayableRegion region, Vector2 cellSizeMeter, Transform tr)
	{
		RegionLocalRect = SingletonBehaviour<MapField>.Instance.GetLocalUnitRegion(region, tr);
		// Per-axis local units per metre. The axes can differ when the region's local rectangle is
		// not scaled evenly.
		meter2LocalUnit_ = new Vector2 (this.RegionLocalRect.width / region.SizeMeter.x, this.RegionLocalRect.height / region.SizeMeter.y);
		localUnit2Meter_ = new Vector2 (1.0f / meter2LocalUnit_.x, 1.0f / meter2LocalUnit_.y);

		var cellSizeUnit = Vector2.Scale(cellSizeMeter, meter2LocalUnit_);
		// The cell count is one more than the whole cells that fit, so actual cells are smaller
		// than requested. For a width of 10 units and a 3-unit cell: floor(3.33) + 1 = 4 cells,
		// and CellSize.x = 10 / 4 = 2.5.
		var w = (int)Mathf.Floor(this.RegionLocalRect.width/cellSizeUnit.x)+1;
		var h = (int)Mathf.Floor(this.RegionLocalRect.height/cellSizeUnit.y)+1;
		this.CellSize = new Vector2(this.RegionLocalRect.width / w, this.RegionLocalRect.height / h);
		this.InvertCellSize = new Vector2(1.0f / this.CellSize.x, 1.0f / this.CellSize.y);
		// Origin (0,0) with size (w,h), the same origin-plus-size form GetScreenRectI builds.
		this.GridRect = new RectInt(new Point<int>(0, 0), new Point<int>(w, h));
		this.Parent = tr;
		// Starting from the zero rectangle makes the first Update report the whole visible area as
		// entering.
		this.LastScreenRect = RectInt.zero_;
	}

	public void ClearLastScreenRect()
	{
		LastScreenRect = RectInt.zero_;
	}

	public float Meter2LocalUnit(float meter)
	{
		// Uses the mean of the two axis factors. The result is exact only when both axes scale
		// alike.
		return meter * (this.meter2LocalUnit_.x + this.meter2LocalUnit_.y)/2.0f;
	}

	public float LocalUnit2Meter(float unit)
	{
		return unit * (this.localUnit2Meter_.x + this.localUnit2Meter_.y)/2.0f; 
	}

	public Point<int> GetIndexOf(Vector2 localPos)
	{
		var tmp = Vector2.Scale(localPos - RegionLocalRect.min, InvertCellSize);	//マップローカルポジションをxセル数で割り、切り下げるとそのセルのインデックスになる
		// The cast truncates toward zero. The result then goes through GridRect.Clamp, so
		// positions past the region's edge resolve to border cells.
		return GridRect.Clamp((int)tmp.x, (int)tmp.y);
	}

	//画面の矩形を取得する
	public RectInt GetScreenRectI()
	{
		//mapCamera自体は動かずにmapが動いているのでワールド座標から見たビューエリアを求める	
		Vector2 screenLB, screenRT, screenLT, screenRB;

		// All four corners are projected because the parent may be rotated or scaled. In that case
		// the view is not axis-aligned in local space, and two corners would not bound it.
		screenLB = Parent.InverseTransformPoint (ScreenLBWorldPos);
		screenRT = Parent.InverseTransformPoint (ScreenRTWorldPos);
		screenLT = Parent.InverseTransformPoint (ScreenLTWorldPos);
		screenRB = Parent.InverseTransformPoint (ScreenRBWorldPos);

		//まずセルのインデックスを取得する
		var lb = GetIndexOf(screenLB);
		var rt = GetIndexOf(screenRT);
		var lt = GetIndexOf(screenLT);
		var rb = GetIndexOf(screenRB);

		//画面左下から右上までのセルを包含するようなindexの矩形を取得する
		var minIndex = new Point<int>(
			MathfEx.Min(lb.x_, rt.x_, lt.x_, rb.x_), 
			MathfEx.Min(lb.y_, rt.y_, lt.y_, rb.y_));
		var maxIndex = new Point<int>(
			MathfEx.Max(lb.x_, rt.x_, lt.x_, rb.x_), 
			MathfEx.Max(lb.y_, rt.y_, lt.y_, rb.y_));

		// The +1 makes the size include the max cell. For min x 2 and max x 5, the width is 4
		// cells.
		return new RectInt(minIndex, new Point<int>(maxIndex.x_ - minIndex.x_ + 1, maxIndex.y_ - minIndex.y_ + 1));
	}


	public bool Update(out RectInt[] toOutRect, out RectInt[] toInRect)
	{
		var nowRect = GetScreenRectI();
		// When the view has not moved, both outputs are the shared empty array and false is
		// returned.
		if (nowRect == LastScreenRect)
		{
			toOutRect = toInRect = NorneRel.ArrayEmpty<RectInt>.empty_;
			return false;
		}

		// Argument order sets the direction: old against new gives the cells that left the view,
		// and new against old gives those that entered. LastScreenRect must be replaced only after
		// both are computed.
		toOutRect = RectInt.Difference(LastScreenRect, nowRect);
		toInRect = RectInt.Difference(nowRect, LastScreenRect);
		LastScreenRect = nowRect;
		return true;
	}

	//ローカルポジションがLastScreenRectに含まれているか
	public bool ContainLastScreenRect(Vector2 localPos)
	{
		var index = GetIndexOf(localPos);
		return LastScreenRect.Contains(index);
	}

	//指定矩形内のセルにある要素を返す
	public IEnumerable<T> GetElementsAtRect<T, U>(RectInt rect, U[,] table) where U : IEnumerable<T>
	{
		// Max is exclusive. Cells outside GridRect are skipped, so the rectangle may hang past the
		// grid. Null cells are skipped because lists are created only on first Add.
		for(int x = rect.Min.x_; x < rect.Max.x_; ++x)
		{
			for(int y = rect.Min.y_; y < rect.Max.y_; ++y)
			{
				if (!GridRect.Contains(x, y))
				{
					continue;
				}
				if (table[x, y] == null)
				{
					continue;
				}
				foreach (var elem in table[x, y])
				{
					yield return elem;
				}
			}
		}
	}

	//指定セルにある要素を返す
	public IEnumerable<T> GetElementsAtCell<T, U>(Point<int> index, U[,] table) where U : IEnumerable<T>
	{
		if (!GridRect.Contains(index))
		{
			yield break;
		}
		if (table[index.x_, index.y_] == null)
		{
			yield break;
		}
		foreach (var elem in table[index.x_, index.y_])
		{
			yield return elem;
		}
	}
}

public class GridRegion<T> : GridRegion
{
	public delegate void CallbackEvent(T element);

	//--------
	// プロパティ
	//--------
	public List<T>[,] Table { get; private set; }

	//--------
	// public関数
	//--------
	public GridRegion (PlayableRegion region, Vector2 cellSizeMeter, Transform tr)
		: base (region, cellSizeMeter, tr)
	{
		// One slot per grid cell. Every slot starts null until Add fills it.
		Table = new List<T>[this.GridRect.Width, this.GridRect.Height];
	}

	/// <summary>
	/// Add does no bounds check. Indices from GetIndexOf are already clamped to the grid.
	/// </summary>
	public void Add(Point<int> index, T elem)
	{
		if (this.Table[index.x_, index.y_] == null)
		{
			this.Table[index.x_, index.y_] = new List<T>();
		}
		this.Table[index.x_, index.y_].Add (elem);
	}
		
	//指定セルにある要素を返す
	public IEnumerable<T> GetElementsAtCell(Point<int> index)
	{
		return GetElementsAtCell<T, List<T>>(index, Table);
	}
		
	//指定矩形内のセルにある要素を返す
	public IEnumerable<T> GetElementsAtRect(RectInt rect)
	{
		return GetElementsAtRect<T, List<T>>(rect, Table);
	}

	//指定矩形内のセルにある要素に動作を実行させる
	public void ForEachAtRect(RectInt rect, CallbackEvent callback)
	{
		for(int x = rect.Min.x_; x < rect.Max.x_; ++x)
		{
			for(int y = rect.Min.y_; y < rect.Max.y_; ++y)
			{
				if (!GridRect.Contains(x, y))
				{
					continue;
				}
				var list = Table[x, y];
				if (list == null)
				{
					continue;
				}
				// The loop walks the live list by index and rereads Count on each pass.
				for(int i = 0; i < list.Count; ++i)
				{
					callback(list[i]);
				}
			}
		}
	}
}
