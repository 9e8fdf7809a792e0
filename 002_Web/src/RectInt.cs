/*
 * Integer rectangle held as an inclusive Min and an exclusive Max corner, with containment,
 * clamping, intersection, subtraction and cell iteration. The constructor takes a corner and a
 * size, not two corners, and Width and Height are read back as differences. Overlapped and
 * Difference both build on TryOverlapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;




public partial struct RectInt {
	

	/// <summary>
	/// Empty rectangle at the origin: Contains is false for every point, and TryOverlapped hands it
	/// out when nothing overlaps.
	/// </summary>
	public static readonly RectInt zero_	= new RectInt( new Point<int>( 0, 0 ), new Point<int>( 0, 0 ) );



	// プロパティ
	public Point<int> Min { get; set; }
	public Point<int> Max { get; set; }



	/// <summary>
	/// Second argument is a size: corner (2,3) with size (4,5) gives Max (6,8).
	/// </summary>
	public RectInt( Point<int> min, Point<int> size ) {
		Min = min;
		Max = new Point<int>( min.x_ + size.x_, min.y_ + size.y_ );
	}



	public int Width {
		get { return Max.x_ - Min.x_; }
	}

	public int Height {
		get { return Max.y_ - Min.y_; }
	}

	public Point<int> Size {
		get { return new Point<int>( Width, Height ); }
	}



	// 指定座標がこの範囲に収まってる？
	public bool Contains( Point<int> p ) {
		return Contains( p.x_, p.y_ );
	}


	// 指定座標がこの範囲に収まってる？
	public bool Contains( int x, int y ) {
		// Half-open test: for Min (0,0) and Max (2,2), (1,1) is inside but (2,1) is not.
		return Min.x_ <= x && Min.y_ <= y && x < Max.x_ && y < Max.y_;
	}


	// 共通部分: 重なりがあれば true
	public static bool TryOverlapped( RectInt a, RectInt b, out RectInt overlapped ) {
		var min = new Point<int>( Math.Max( a.Min.x_, b.Min.x_ ), Math.Max( a.Min.y_, b.Min.y_ ) );
		var max = new Point<int>( Math.Min( a.Max.x_, b.Max.x_ ), Math.Min( a.Max.y_, b.Max.y_ ) );
		// Strict less-than means rectangles that only share an edge, such as x ranges 0..2 and
		// 2..4, do not overlap.
		var isOverlapped = min.x_ < max.x_ && min.y_ < max.y_;
		overlapped = isOverlapped ? new RectInt( min, new Point<int>( max.x_ - min.x_, max.y_ - min.y_ ) ) : zero_;
		return isOverlapped;
	}


	// 共通部分が欲しい時
	public static RectInt Overlapped( RectInt a, RectInt b ) {
		RectInt overlapped;
		// The bool is ignored, so with no overlap the result is zero_.
		TryOverlapped( a, b, out overlapped );

		return overlapped;
	}

	
	// 範囲内部に制限
	public Point<int> Clamp( Point<int> p ) {
		return Clamp( p.x_, p.y_ );
	}


	// 範囲内部に制限
	public Point<int> Clamp( int x, int y ) {
		// Max − 1 is the last valid cell because Max is exclusive; on Min (0,0), Max (4,4), point
		// (9,−1) becomes (3,0).
		return new Point<int>(
			Mathf.Clamp( x, Min.x_, Max.x_ - 1 ),
			Mathf.Clamp( y, Min.y_, Max.y_ - 1 )
		);
	}


	// ある範囲から 1 またはそれ以下 を切り取ってもう一方を返す
	public static RectInt[] Difference( RectInt a, RectInt b ) {
		RectInt overlapped;
		if ( !TryOverlapped( a, b, out overlapped ) ) {
			return new RectInt[]{ a };
		}

		// Left and right strips span a's full height, while top and bottom strips span only the
		// overlap's width, so no cell is counted twice. E.g. a (0,0)–(4,4) minus b (1,1)–(2,2)
		// gives 1×4 left, 2×4 right, 1×2 top and 1×1 bottom, 15 cells in total.
		var rectlist = new List<RectInt>();

		// 左
		if ( a.Min.x_ < b.Min.x_ ) {
			rectlist.Add( new RectInt( a.Min, new Point<int>( b.Min.x_ - a.Min.x_, a.Height ) ) );
		}

		// 右
		if ( a.Max.x_ > b.Max.x_ ) {
			rectlist.Add( new RectInt( new Point<int>( b.Max.x_, a.Min.y_ ), new Point<int>( a.Max.x_ - b.Max.x_, a.Height ) ) );
		}

		// 上
		if ( a.Max.y_ > overlapped.Max.y_ ) {
			rectlist.Add( new RectInt( new Point<int>( overlapped.Min.x_, overlapped.Max.y_ ), new Point<int>( overlapped.Width, a.Max.y_ - overlapped.Max.y_ ) ) );
		}

		// 下
		if ( a.Min.y_ < overlapped.Min.y_ ) {
			rectlist.Add( new RectInt( new Point<int>( overlapped.Min.x_, a.Min.y_ ), new Point<int>( overlapped.Width, overlapped.Min.y_ - a.Min.y_ ) ) );
		}

		return rectlist.ToArray();
	}


	// 指定のRectIntの範囲をイテレーターで返すメソッド
	public IEnumerable<Point<int>> Range() {

		// x is the outer loop, so cells come out column by column; an empty or inverted rectangle
		// yields nothing.
		for ( int x = this.Min.x_; x < this.Max.x_; x++ ) {
			for ( int y = this.Min.y_; y < this.Max.y_; y++ ) {
				yield return new Point<int>( x, y );
			}
		}

	}



	// オーバーロード関連
	public static bool operator ==( RectInt lhs, RectInt rhs ) {
		return lhs.Min == rhs.Min && lhs.Max == rhs.Max;
	}

	public static bool operator !=( RectInt lhs, RectInt rhs ) {
		return !(lhs == rhs);
	}

	public override bool Equals( object obj ) {
		return obj is RectInt ? this == (RectInt)obj : false;
	}

	public override int GetHashCode() {
		// Equal rectangles have equal corners, so they always hash the same.
		return Min.GetHashCode() ^ Max.GetHashCode();
	}

	public override string ToString() {
		return string.Format( "min = {0}, max = {1}, size = {2}", this.Min, this.Max, this.Size );
	}



	/// <summary>
	/// Calls to this method are removed at compile time unless TL_DEBUG is defined.
	/// </summary>
	[Conditional( "TL_DEBUG" )]
	private static void ASSERT_SIZE( Point<int> size ) {
		if ( size.x_ >= 0 && size.y_ < 0 ) {
		}
	}


}
