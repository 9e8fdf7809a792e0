/*
 * Serializable payloads for turn-start sync. BattleSendTurnData bundles what one player did to
 * each enemy (damage and abnormal conditions) and the ally commands, together with the sender,
 * wave and turn. MultiBattleRecodeData builds it and BattleMultiOperator serializes it.
 * BattleTurnIdentifier pairs a wave and a turn so a receiver can acknowledge exactly which turn it
 * got.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class BattleSendTurnData
{
	public BattleSendTurnEnemyData[] enemies_;
	public BattleSendTurnAllyData allies_;
	
	public int playerId_;
	public string playerName_;
	public int turnNo_;
	public int waveNo_;
	
	public BattleSendTurnData( int playerId, string playerName, int waveNo, int turnNo, BattleSendTurnAllyData allies, BattleSendTurnEnemyData[] enemies ) {
		allies_ = allies;
		enemies_ = enemies;
		playerId_ = playerId;
		playerName_ = playerName;
		waveNo_ = waveNo;
		turnNo_ = turnNo;

	}

	public bool HasAnySupport {
		get {
			// True when there is at least one enemy record or one ally command to report.
			return enemies_.HasAny() || allies_.commands_.HasAny();
		}
	}

	public override string ToString() {
		return string.Format( "enemie : {0} \n ally : {1}".Formats( enemies_.ToJoinedString( "\n" ), allies_ ) );
	}
}

public struct BattleTurnIdentifier {
	public readonly int turnNo_;
	public readonly int waveNo_;
	/// <summary>
	/// The constructor takes the wave first and the turn second, the opposite of the field order.
	/// </summary>
	public BattleTurnIdentifier( int waveNo, int turnNo ) {
		waveNo_ = waveNo;
		turnNo_ = turnNo;
	}
}

[Serializable]
public class BattleSendTurnEnemyData
{
	/// <summary>
	/// Enemy alignment order, used as the key when hits are recorded.
	/// </summary>
	public int order_;
	public int damage_;
	public int hp_;
	/// <summary>
	/// Starts as an empty list so hit records can be appended without creating it first.
	/// </summary>
	public List<AbnormalSet> abnormalConditionId_ = new List<AbnormalSet>();
	public override string ToString() {
		return string.Format( "order {0}, damage {1}, abnormal ({2})", order_, damage_, abnormalConditionId_.ToJoinedString( "," ) );
	}

	[Serializable]
	public class AbnormalSet {
		public string id_;
		public int amount_;
	}
}

[Serializable]
public class BattleSendTurnAllyData
{
	public CommandSet[] commands_ ;

	public override string ToString() {
		return commands_.ToJoinedString( "," );
	}

	[Serializable]
	public class CommandSet {
		public string id_;
		public int charaHitNum_;
		public Element charaElement_;
		public CommandProperty.CommandType commandType_;

		public override string ToString() {
			return "id:{0}, hit:{1}, elem:{2}, type:{3}".Formats( id_, charaHitNum_, charaElement_, commandType_ );
		}
	}
}
