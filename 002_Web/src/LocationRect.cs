/// <summary>
/// Rectangle in longitude (Left/Right) and latitude (Top/Bottom), built from a position plus size
/// or from four edges; Overlaps uses inclusive comparisons, so rectangles that only touch count as
/// overlapping.
/// </summary>
public struct LocationRect
{
	public double Left;
	public double Right;
	public double Top;
	public double Bottom;


	private LocationRect(Location pos, Location size)
	{
		this.Left = pos.longitude_; 
		this.Right = pos.longitude_ + size.longitude_;
		this.Top = pos.latitude_;
		this.Bottom = pos.latitude_ + size.latitude_;
	}

	private LocationRect(double left, double right, double top, double bottom)
	{
		this.Left = left;
		this.Right = right;
		this.Top = top;
		this.Bottom = bottom;
	}

	public bool Overlaps(LocationRect other)
	{
		return Left <= other.Right && other.Left <= Right && Top <= other.Bottom && other.Top <= Bottom;
	}
}
