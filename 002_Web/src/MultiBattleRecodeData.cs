/*
 * Gathers what this player did during a turn and turns it into a BattleSendTurnData. Record keeps
 * only ordinary hits on enemies. For each enemy, keyed by alignment order, it adds up HP damage
 * and appends abnormal conditions. RecordAllyChaseCommands sets the ally part from chase commands
 * that target the entire ally side. GetSendData takes a snapshot, and Clear resets the recorder
 * for the next turn.
 */
using System.Collections.Generic;
using System.Linq;


public class MultiBattleRecodeData
{
	Dictionary<int, BattleSendTurnEnemyData> enemies_ = new Dictionary<int, BattleSendTurnEnemyData>();
	BattleSendTurnAllyData allies_ = new BattleSendTurnAllyData();

	public void Record<T>( BattleHitInfo<T> info ) where T : IBattleAvatarModel<T> {
		if( !info.IsUnordinaryHit ) {
			if( info.Reciever.Team == BattleInfo.Team.Enemy ) {
				RecordEnemy( info );
			}
		}
	}

	void RecordEnemy<T>( BattleHitInfo<T> info ) where T : IBattleAvatarModel<T> {
		var enemy = GetEnemyData( info.Reciever.Data.AlignmentOrder );

		if( info.CommandEffectType == CommandProperty.EffectType.AttackCondition ) {
			var d = info.AbnormalData;
			if( d != null ) {
				// Each condition hit is appended as its own entry, so the same id can appear more
				// than once.
				enemy.abnormalConditionId_.Add( new BattleSendTurnEnemyData.AbnormalSet() { id_ = d.Id, amount_ = info.Amount } );
			}
		} else if( CommandProperty.IsHpDamageCommand( info.CommandEffectType ) ) {
			// Damage adds up across hits, for example hits of 120 and 80 give 200.
			enemy.damage_ += info.Amount;
		}
	}

	public void RecordAllyChaseCommands( List<Pair<BattleCharacterData, BattleCommandData>> chaseCommands ) {
		var allyChasesSentData = chaseCommands
			.SelectMany( c => c.Second.GetAllCommands( true ).Select( x => new { user = c.First, command = x } ) )
			.Where( c => c.command.Data.TargetType == CommandProperty.TargetType.EntireAlly  )
			.Select( c => new BattleSendTurnAllyData.CommandSet {
				id_ = c.command.Data.Id, charaElement_ = c.user.Element, charaHitNum_ = c.user.CharaData.HitNum, commandType_ = c.command.Data.CommandType
			} ).ToArray();

		// Replaces any commands recorded before rather than adding to them.
		allies_.commands_ = allyChasesSentData;
	}


	BattleSendTurnEnemyData GetEnemyData (int alignmentOrder) {
		if( !enemies_.ContainsKey( alignmentOrder ) ) {
			// An enemy's record is created on its first recorded hit, with its order already set.
			enemies_[alignmentOrder] = new BattleSendTurnEnemyData() { order_ = alignmentOrder };
		}
		return enemies_[alignmentOrder];
	}

	public void Clear() {
		enemies_.Clear();
		// A new object is created instead of changing the old one, so data already built by
		// GetSendData keeps its own commands.
		allies_ = new BattleSendTurnAllyData();
	}

	public BattleSendTurnData GetSendData( int playerId, string playerName, int waveNo, int turnNo ) {
		return new BattleSendTurnData( playerId, playerName, waveNo, turnNo,  allies_, enemies_.Values.ToArray() );
	}

	public override string ToString() {
		return enemies_.ToJoinedString( "\n" ) + "\n" + allies_.ToString();
	}
}
