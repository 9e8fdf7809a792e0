/*
 * Turn-end result from one player: the game state and each enemy's HP by alignment order.
 * BattleMultiOperator sends it and stores it in the receiver's TurnEndData queue.
 */
using System;


public class BattleSendTurnEndData
{
	public int playerId_;
	public string playerName_;

	public BattleInfo.GameState state_;
	/// <summary>
	/// The empty-array default is replaced by whatever array the constructor is given.
	/// </summary>
	public BattleSendTurnEndEnemyData[] enemies_ = new BattleSendTurnEndEnemyData[0];

	public BattleSendTurnEndData( int playerId, string playerName, BattleSendTurnEndEnemyData[] enemies, BattleInfo.GameState state ) {
		enemies_ = enemies;
		playerId_ = playerId;
		state_ = state;
		playerName_ = playerName;
	}
}

[Serializable]
public class BattleSendTurnEndEnemyData
{
	public int order_;
	public int hp_;
	
	public BattleSendTurnEndEnemyData( int order, int hp ) {
		order_ = order;
		hp_ = hp;
	}



}
