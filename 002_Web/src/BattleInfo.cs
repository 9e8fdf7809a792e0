/*
 * Shared battle enums plus extension methods that map and rank them. GameState follows a battle's
 * progress, ToMapBattleResult narrows it to a MapBattleResult for the map side, and
 * GameFinishRequest values are merged by keeping the larger number, so a weaker request cannot
 * replace a stronger one.
 */
using UnityEngine;

public static class BattleInfo
{
	public enum MapBattleResult
	{
		None = -1,
		Lose = 0,
		Win = 1,
		/// <summary>逃走</summary>
		Escape = 2,
		Terminate = 3,
	}

	public enum GameState
	{
		/// 開始
		Start,
		/// 敗北
		Lose,
		/// 勝利
		Win,
		/// 逃走
		Escape,
		/// 進行
		Progress,
		/// 強制終了
		Terminate,
		/// マルチから落ちた
		MultiDisconnect,
	}

	public enum GameFinishRequest
	{
		None = 0,

		Escape = 1,
		Terminate = 2,
		MultiDisconnect = 3,
	}

	public static GameFinishRequest Greater( this GameFinishRequest self, GameFinishRequest b )
	{
		// Example: Escape (1) and MultiDisconnect (3) give MultiDisconnect, so the numeric order
		// of the members sets their priority.
		return (GameFinishRequest)Mathf.Max( (int)self, (int)b );
	}

	public static bool Need2Terminate( this GameFinishRequest self )
	{
		// Terminate and MultiDisconnect both require termination; None and Escape do not.
		return self == GameFinishRequest.Terminate || self.HasError();
	}
	public static bool HasError( this GameFinishRequest self )
	{
		return self == GameFinishRequest.MultiDisconnect;
	}

	public enum Phase
	{
		/// ターン開始
		TurnStart,
		/// 自軍ターン
		AllyAction,
		Chase,
		Counter,
		/// 敵ターン
		EnemyAction,
		/// ターン終了
		TurnEnd,
	}

	public class BattlePhaseEqalityComparer
		: NorneRel.EnumIntEqualityComparer<BattlePhaseEqalityComparer, BattleInfo.Phase>
	{
		public override bool Equals( Phase x, Phase y )
		{
			return x == y;
		}

		/// <summary>
		/// Each phase hashes to its underlying integer, so equal phases always hash alike.
		/// </summary>
		public override int GetHashCode( Phase obj )
		{
			return (int)obj;
		}
	}

	/// 勢力
	public enum Team
	{
		/// 八百万
		Ally,
		/// 敵
		Enemy,
	}

	// ======================================================// 
	// 拡張

	public static MapBattleResult ToMapBattleResult( this GameState self )
	{
		switch( self )
		{
			case GameState.Win: return MapBattleResult.Win;
			case GameState.Lose: return MapBattleResult.Lose;
			case GameState.Escape: return MapBattleResult.Escape;
			case GameState.Terminate: return MapBattleResult.Terminate;
		}

		// Start, Progress and MultiDisconnect have no map result and fall through to None.
		return MapBattleResult.None;
	}

	public static bool IsTerminatable( this BattleInfo.GameState self )
	{
		// Every state except Start and Progress counts as an end state.
		switch( self )
		{
			case BattleInfo.GameState.Lose:
			case BattleInfo.GameState.Win:
			case BattleInfo.GameState.Escape:
			case BattleInfo.GameState.Terminate:
			case BattleInfo.GameState.MultiDisconnect:
				return true;
		}

		return false;
	}
}
