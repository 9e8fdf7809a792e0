/*
 * Keeps candidate locations for placing action points together with fixed AP entries, and prunes
 * them for one placement pass. The constructor splits the input into CandidatePoints, which holds
 * free candidates only, and RawCandidatePoints, which adds the fixed locations. It also preloads
 * master data for the fixed APs. Filter then changes FixedActionPoints and CandidatePoints in
 * place and may move the placement centre, so later calls see the reduced sets.
 */
using System.Collections.Generic;
using System.Linq;

/// アクションポイント (以下AP) 設置候補地点の情報を持つクラス.
public class CandidatePointDataSet
{
	/// Field
	#region Field
	/// 固定APのみの情報.
	public List<FixedActionPointData> FixedActionPoints { get; private set; }

	/// 現在の設置候補地点のリスト. 動的に更新される.
	public List<Location> CandidatePoints { get; private set; }

	/// 現在の設置候補地点のリスト. AP固定設置地点も含む.
	public List<Location> RawCandidatePoints { get; private set; }

	/// 固定APのマスターデータ.
	public readonly Dictionary<int, ActionPointMasterData> fixedActionPointMasterDatas_;
	#endregion

	/// Functions
	#region Main
	/// Constructor.
	public CandidatePointDataSet( List<Location> candidates, List<FixedActionPointData> fixedPoints = null )
	{
		// The caller's list is used directly, so the AddRange below also appends the fixed
		// locations to it.
		RawCandidatePoints = candidates ?? new List<Location>();
		// The copy is taken before the fixed locations are added, so CandidatePoints excludes
		// them.
		CandidatePoints = new List<Location>( RawCandidatePoints );
		FixedActionPoints = fixedPoints ?? new List<FixedActionPointData>();
		RawCandidatePoints.AddRange( FixedActionPoints.Select( f => f.Location ) );

		// Only distinct, valid AP ids whose master data loads are kept, keyed by the loaded id_.
		fixedActionPointMasterDatas_ = FixedActionPoints
			.Select( ap => ap.action_point_id ).Distinct().Where( UniqueMasterData.IsValidId )
			.Select( ActionPointMasterData.LoadFixedActionPoint ).Where( x => x != null )
			.ToDictionary( x => x.id_, x => x );
	}

	/// 引数のクエストidからアクションポイントを取得.
	public IEnumerator<ActionPointMasterData> GetActionPointMasterData( int questId )
	{
		foreach ( var f in FixedActionPoints )
		{
			// Entries with no valid quest id apply to every quest. Entries tied to a different
			// quest are skipped.
			if ( !UniqueMasterData.IsValidId( f.action_point_id ) || ( UniqueMasterData.IsValidId( f.quest_id ) && f.quest_id != questId ) ) continue;

			var ret = fixedActionPointMasterDatas_.ContainsKey( f.action_point_id );

			if ( ret ) yield return fixedActionPointMasterDatas_[f.action_point_id];
		}
	}

	/// 引数の条件で新たな設置候補地点を絞り込み, 設置中心の地点を返す.
	public Location Filter( ActionPointUtility.PickApOption option, Location center, bool hasCentralPoint )
	{
		FixedActionPoints.RemoveAll( f => UniqueMasterData.IsValidId( f.quest_id ) && f.quest_id != option.QuestId );

		// MEMO : ここから新しく絞り込み
		FixedActionPoints.TransferAll( f => !UniqueMasterData.IsValidId( f.action_point_id ), CandidatePoints, f => f.Location );

		// Squared distances are compared with the squared interval, which avoids square roots.
		CandidatePoints.RemoveAll( l => FixedActionPoints.Any( f => l.SqrDistanceToLocation( f.latitude, f.longitude ) < option.SqrApIntervalMeter ) );
		CandidatePoints.RemoveAll( ( a, b ) => a.SqrDistanceToLocation( b ) < option.SqrApIntervalMeter );

		if ( hasCentralPoint )
		{
			// Example: with an interval of 50 and a radius of 300, sqrc is 2500 and sqr is 350² =
			// 122500, so only fixed points within 350 of the centre count as in range.
			var sqrc = option.FixedCentralApIntervalMeter * option.FixedCentralApIntervalMeter;
			var sqr = UnityEngine.Mathf.Pow( option.RaderRadius + option.FixedCentralApIntervalMeter, 2 );
			var inRange = FixedActionPoints.Where( f => center.SqrDistanceToLocation( f.latitude, f.longitude ) < sqr );

			// MEMO : 設置中心の周辺に固定APがある場合は, 固定APからInterval meter以上離れた近傍の点に設置中心を変更する.
			if ( inRange.HasAny() )
			{
				int part = 10;

				// Offsets are stepped on a grid of 10. The first shifted centre whose nearest
				// in-range fixed point is at least the central interval away is taken. If none
				// qualifies, the centre stays unchanged.
				foreach ( var neighbor in ImageWorker.NeighborPointAll( option.RaderRadius / part - 1 ) )
				{
					var ret = center.MovedMeterLocation( neighbor.ToVector2() * part );
					// Min throws on an empty sequence, and here it runs only inside the HasAny
					// branch.
					var min = inRange.Min( f => ret.SqrDistanceToLocation( f.latitude, f.longitude ) );

					if ( min < sqrc ) continue;

					center = ret;

					break;
				}
			}

			CandidatePoints.RemoveAll( l => center.SqrDistanceToLocation( l ) < option.SqrApIntervalMeter );
		}

		return center;
	}
	#endregion
}
