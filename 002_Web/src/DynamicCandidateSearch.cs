/*
 * Picks locations for new action points from a shuffled list of candidate locations inside a
 * playable region. The public Search turns the placed action points into nodes. It scores every
 * candidate by how close its distance from the search origin is to a requested band and by its
 * spacing from placed points. It then takes the best-scoring candidates greedily, spreading them
 * by angle around the origin. If too few survive, it first fills the gap with the initial
 * locations of placed points whose master data does not need the mission enabled, reporting those
 * points, and then with random locations around option.self_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NorneRel;

public class DynamicCandidateSearch
{
	public DynamicCandidateSearch( PlayableRegion region, CandidatePointDataSet allCandidates ) : this( region, allCandidates.RawCandidatePoints )
	{
	}
	public DynamicCandidateSearch( PlayableRegion region, List<Location> candidates )
	{
		Region = region;
		// Ordering by a fresh GUID per element shuffles the candidate list once per instance;
		// every later search walks this same order.
		Candidates = candidates.OrderByDescending( _ => Guid.NewGuid() )
							   .Select( l => new Node( l, Region ) )
							   .ToList();
	}

	private DynamicCandidateSearchParameter param_;
	private List<Node> Candidates { get; set; }
	public IEnumerable<Node> AllCandidates { get { return Candidates; } }
	private PlayableRegion Region { get; set; }
	const int splitNum_ = 10;
	public const int maxIntervalValue_ = 10000;
	/// <summary>
	/// Cell edge for grid lookups: the shorter side of the region split into splitNum_ parts, e.g.
	/// a 500 by 800 m region gives 50 m cells.
	/// </summary>
	private float GridMeter { get { return VectorEx.Min( Region.SizeMeter ) / (float)splitNum_; } }
	
	public class Node
	{
		public Node( Location location, PlayableRegion region )
		{
			// Distance is the offset in meters from the region center, so any two nodes can be
			// compared by subtracting their Distance vectors.
			Distance = region.Center.DistanceToLocation( location );
			LatLon = location;
		}
		public Vector2 Distance { get; private set; }
		public Location LatLon { get; private set; }
		[Conditional( "TL_DEBUG" )]
		public void GET_EVAL( ref int ret ){}
		public void SET_EVAL( int val )
		{
			GET_EVAL( ref val );
		}
	}
	
	public Node GetDummyNode( MapDynamicCandidateSearchOption option )
	{
		// The dummy sits 2000 m behind the origin, opposite direction_. Later picks favour the
		// largest angle from earlier picks, so the dummy steers them toward direction_.
		return new Node( option.origin_.MovedMeterLocation( -option.direction_ * 2000f ), Region );
	}

	public List<Location> Search( MapDynamicCandidateSearchOption option, IEnumerable<MapActionPoint> placedAllActionPoints, out List<MapActionPoint> removedNoNeedApList )
	{
		// The parameter asset is loaded on first use and kept; the scorers read it, so it must be
		// set before the inner Search runs.
		if( param_ == null ) param_ = DynamicCandidateSearchParameter.Load();
		removedNoNeedApList = new List<MapActionPoint>();
		// A zero or negative count returns an empty list, with removedNoNeedApList also empty.
		if( option.num_ <= 0 ) return new List<Location>();
		var placed = placedAllActionPoints.Select( x => new PlacedNode( x, Region ) ).ToList();
		var retNodes = Search( option, placed );
		
		if( retNodes.Count >= option.num_ ) return retNodes.Select( x => x.LatLon ).ToList();


		var retList = retNodes.Select( x => x.LatLon ).ToList();
		// 足りないNum分を現二重探索で置き換えてオーバーラップを回避
		foreach( var rem in placed.Where( x => !x.Ap.MasterData.IsNeedMissionEnable ).Take( option.num_ - retNodes.Count ) )
		{
			// Each such point is reported in removedNoNeedApList and its initial location is
			// reused as a result location.
			removedNoNeedApList.Add( rem.Ap );
			retList.Add( rem.Ap.InitLocation );
		}
		if( retList.Count >= option.num_ ) return retList;
		
		// それでもおたりなければリスポーン地点付近にランダムで作る
		Location min = option.self_.MovedMeterLocation( Vector2.one * -param_.NewSpawnRangeMeter );
		Location max = option.self_.MovedMeterLocation( Vector2.one * param_.NewSpawnRangeMeter );
		retList.AddRange(Enumerable.Range( 0, option.num_ - retList.Count).Select( _ => RandomUtility.RandomLocation( min, max ) ));
		return retList;
	}

	
	class PlacedNode : Node {
		public PlacedNode( MapActionPoint ap, PlayableRegion region ) : base( ap.InitLocation, region )
		{
			Ap = ap;
		}

		public MapActionPoint Ap{ get; set; }
	}

	Point<int> GetIndexOf( Location location )
	{
		var index = GetFloatIndexOf( location );
		var x = Mathf.Clamp( (int)index.x, 0, splitNum_ - 1 );
		var y = Mathf.Clamp( (int)index.y, 0, splitNum_ - 1 );
		return new Point<int>( x, y );
	}

	Vector2 GetFloatIndexOf( Location location )
	{
		var dist = Region.Min.DistanceToLocation( location );
		return dist / GridMeter;
	}

	List<PlacedNode>[,] Split2Table( IEnumerable<MapActionPoint> aps, PlayableRegion region )
	{
		var size = MapBody.Parameter.MapSizeMeter / splitNum_;
		var map = new List<PlacedNode>[size, size];
		Vector2 origin = region.Center.DistanceToLocation( region.Min );
		foreach( var pp in aps.Select( x => new PlacedNode( x, region ) ) )
		{
			var distance = (pp.Distance - origin) / GridMeter;
			var point = distance.Clamp( 0f, size - 1 );
			if( map[(int)point.x, (int)point.y] == null ) map[(int)point.x, (int)point.y] = new List<PlacedNode>();
			map[(int)point.x, (int)point.y].Add( pp );
		}
		return map;
	}


	List<Node> Search( MapDynamicCandidateSearchOption option, List<PlacedNode> placed )
	{

		// The origin is made a node so its Distance, like every candidate's, is an offset from the
		// region center.
		var centerNode = new Node( option.origin_, Region );
		// nodes maps each score to the candidates holding it. The third delegate is true only for
		// positive scores, which leaves out candidates rejected for spacing (-100).
		var nodes = Candidates.Merge2Dict( 
				n => Evaluate( n, centerNode, option.AveDistanceMeter, option.RangeDistanceMeter, placed.Cast<Node>() ), 
				n => n, 
				( k, n ) => k > 0 );
		// 進行方向制限判定
		List<Node> ret = new List<Node>();
		// A direction shorter than 0.1 (squared length 0.01) counts as no direction, and no dummy
		// is used.
		bool useDummy = option.direction_.sqrMagnitude > 0.01f;
		if( useDummy ) {
			// num_ is raised by one for the dummy so the loop still gathers num_ real picks.
			option.num_++;
			ret.Add( GetDummyNode( option ) );
		}
		while( nodes.Keys.Any() && ret.Count < option.num_ )
		{
			// Always works on the highest remaining score. Lower buckets gain members as
			// candidates are re-scored below it.
			var eval = nodes.Keys.Max();
			var list = nodes[eval];
			
			while( list.Any() && ret.Count < option.num_ )
			{
				Node last = null;
				if( !useDummy || ret.Count > 1) last = ret.LastOrDefault(); //1番目がDumyだからここじゃ引っかからない
				// Re-scoring treats only the most recent pick as placed, so spacing is checked
				// against it alone. Right after the dummy the list is empty and the spacing term
				// takes its maximum.
				var target = last == null ? new List<Node>() : new List<Node>{last};
				// Each candidate is re-scored against the last pick. Any that now score lower move
				// down to that lower bucket and are tried again later, unless the spacing rejects them,
				// in which case they are dropped.
				list.RemoveAll( n =>
				{
					var e = Evaluate( n, centerNode, option.AveDistanceMeter, option.RangeDistanceMeter, target );
					if( e <= 0 ) return true;
					if( e < eval )
					{
						var l = nodes.GetValueOrNew( e, () => new List<Node>() );
						l.Add( n );
						return true;
					}
					return false;
				} );
				// Every candidate in this bucket was dropped or moved down, so the next highest
				// bucket is tried.
				if( list.IsNullOrEmpty() ) break;
				// Chooses the candidate whose smallest angle, seen from the origin, to any pick so
				// far is largest. Example: with picks at 0° and 90°, a candidate at 225° (smallest
				// angle 135°) beats one at 45° (smallest angle 45°).
				var maxIndex = list.FindMaxIndex( n =>
				{
					var dir = n.Distance - centerNode.Distance;
					return ret.MinOrDefault( x => Vector2.Angle( x.Distance - centerNode.Distance, dir ) );
				} );
				ret.Add(list[maxIndex]);
				list.RemoveAt( maxIndex );
			}

			// Removing the emptied bucket lets Keys.Max move on. The outer loop ends when no
			// buckets remain or enough picks are made.
			if( list.IsNullOrEmpty() ) nodes.Remove( eval );
		}

		if( useDummy )
		{
			option.num_--; //多く呼んだ分を引く
			// The dummy was added first, so it is at index 0.
			ret.RemoveAt( 0 );
		}
		return ret;
	}

	class PlacedRegion
	{
		public const int splitNum_ = 10;
		private readonly float gridMeter_;
		public List<PlacedNode>[,] Tables { get; private set; }
		public Vector2 Origin { get; private set; }
		public PlacedRegion( IEnumerable<MapActionPoint> aps, PlayableRegion region )
		{
			gridMeter_ = VectorEx.Min( region.SizeMeter ) / (float)splitNum_;
			var size = MapBody.Parameter.MapSizeMeter / splitNum_;
			Tables = new List<PlacedNode>[size, size];
			Origin = region.Center.DistanceToLocation( region.Min );
			foreach( var pp in aps.Select( x => new PlacedNode( x, region ) ) )
			{
				var index = GetIndexOf( pp );
				if( Tables[index.x_, index.y_] == null ) Tables[index.x_, index.y_] = new List<PlacedNode>();
				Tables[index.x_, index.y_].Add( pp );
			}
		}

		Point<int> GetIndexOf( Node node )
		{
			var distance = (node.Distance - Origin) / gridMeter_;
			var point = distance.Clamp( 0f, Tables.GetLength(0) - 1 );
			return point.ToPoint();
		}

		public float NearestMagnitude( Node node )
		{
			var pos = GetIndexOf( node );
			var length = Tables.GetLength( 0 );
			foreach( var i in Enumerable.Range( 0, Tables.GetLength( 0 ) ) )
			{
				var list = new List<List<PlacedNode>>();
				var point = pos;
				foreach( var p in ImageWorker.NeighborPoints( i ) )
				{
					point.x_ = pos.x_ + p.x_;
					point.y_ = pos.y_ + p.y_;
					if( 0 <= point.x_ && point.x_ < length && 0 <= point.y_ && point.y_ < length )
					{
						var v = Tables[point.x_, point.y_];
						if( v != null ) list.Add( v );	
					}
				}

				if( list.Any() ) return list.SelectMany( x => x ).Min( x => (x.Distance - node.Distance).magnitude );
			}

			return DynamicCandidateSearch.maxIntervalValue_;
		}
	}
	
	int EvaluateByPlacedApInterval( Node node, IEnumerable<Node> placedAp )
	{
		// The nearest placed point sets the interval. With no points, 10000 stands for a far
		// neighbour.
		float interval = placedAp.Any() ? placedAp.Min( p => (node.Distance - p.Distance).magnitude ) : maxIntervalValue_;

		// At or within the minimum spacing the node gets -100, which every caller treats as not a
		// candidate.
		if( interval <= param_.MinApIntervalMeterFromPlacedAp ) return -100;
		// With defaults min 20, max 40, step 20: interval 30 gives 1 + floor(30/20) = 2, and 50 or
		// more is capped at 40, giving 3. So scores run from 1 to 1 + max/step.
		var ret = 1 + Mathf.FloorToInt( Mathf.Min( param_.MaxApIntervalMeterFromPlacedAp, interval ) / param_.ApIntervalMeterFromPlacedAp );
		return ret;
	}
	int EvaluateByPlacedApInterval( Node node, PlacedRegion placedAp )
	{
		var interval = placedAp.NearestMagnitude( node );

		if( interval <= param_.MinApIntervalMeterFromPlacedAp ) return -100;
		var ret = 1 + Mathf.FloorToInt( Mathf.Min( param_.MaxApIntervalMeterFromPlacedAp, interval ) / param_.ApIntervalMeterFromPlacedAp );
		return ret;
	}

	int Evaluate( Node node, Node origin, float aveDistanceMeter, float rangeDistanceMeter, IEnumerable<Node> placedAp )
	{
		// The spacing score is checked first, and a rejection is passed through unchanged.
		var ret = EvaluateByPlacedApInterval( node, placedAp );
		if( ret <= 0 ) return ret;
		var byOrigin = EvaluateByDistanceFromCenter( node, origin, aveDistanceMeter, rangeDistanceMeter );
		// The band score is scaled by 10000 so it outweighs spacing, which only breaks ties.
		// Example: band 9997 and spacing 3 give 99970003, still inside int range.
		return (byOrigin * maxIntervalValue_) + ret;
	}
	int Evaluate( Node node, Node origin, float aveDistanceMeter, float rangeDistanceMeter, PlacedRegion placedAp )
	{
		var ret = EvaluateByPlacedApInterval( node, placedAp );
		if( ret <= 0 ) return ret;
		var byOrigin = EvaluateByDistanceFromCenter( node, origin, aveDistanceMeter, rangeDistanceMeter );
		return (byOrigin * maxIntervalValue_) + ret;
	}

	int EvaluateByDistanceFromCenter( Node node, Node origin, float aveDistanceMeter, float rangeDistanceMeter )
	{
		var dir = node.Distance - origin.Distance;
		// Meters outside the band |d - ave| ≤ range/2, in steps. Example: ave 100, range 40, step
		// 20, distance 150: (50 - 20) / 20 = 1.5, ceiled to 2.
		var distans = Mathf.Max( 0, (Mathf.Abs( dir.magnitude - aveDistanceMeter ) - (rangeDistanceMeter / 2f)) / (float)param_.ApIntervalMeterFromCenter );
		// 9999 inside the band, one less for each started step outside it; the example above gives
		// 9997.
		var ret = 9999 - Mathf.CeilToInt( distans );
		return ret;
	}

}
