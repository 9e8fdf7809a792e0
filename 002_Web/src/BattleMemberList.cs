/*
 * Holds the ally, assist and enemy avatar lists for one battle, plus one chosen target per team,
 * and answers team-relative queries. The team argument names the asking side: GetAllies returns
 * that side's list and GetEnemies returns the other one. Enemies arrive only through SetEnemy
 * after construction, so Avaiable, GetAllAvatars and the enemy queries depend on it having run.
 * The ally team grace bonus is computed once, when the list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleMemberList<T> where T : IBattleAvatarModel<T>
{
	public List<BattleAvatar<T>> AllyAvatars { get; private set; }
	public List<BattleAssistAvatar<T>> AssistAvatar { get; private set; }
	public List<BattleAvatar<T>> EnemyAvatars { get; private set; }

	public IEnumerable<BattleAvatar<T>> Allies { get { return AllyAvatars; } }
	public IEnumerable<BattleAvatar<T>> Enemies { get { return EnemyAvatars; } }

	private BattleAvatar<T>[] CurrentTargets { get; set; }

	public BattleAllyTeamGraceMatching TeamEntireGrace { get; private set; }

	public BattleMemberList( List<BattleAvatar<T>> allies, List<BattleAssistAvatar<T>> assist = null )
	{
		AllyAvatars = allies;
		// One slot per Team value, indexed by casting the team to int; each slot holds a chosen
		// avatar of that team.
		CurrentTargets = new BattleAvatar<T>[EnumEx.ValueNum<BattleInfo.Team>()];
		// A null assist list becomes an empty one, so callers can loop over it without checking.
		AssistAvatar = assist ?? new List<BattleAssistAvatar<T>>();
		TeamEntireGrace = new BattleAllyTeamGraceMatching();
	}

	public void SetEnemy( List<BattleAvatar<T>> enemies )
	{
		EnemyAvatars = enemies;
		ResetTarget( BattleInfo.Team.Enemy );
	}

	public bool Avaiable()
	{
		return AllyAvatars != null && EnemyAvatars != null;
	}

	public void ResetTarget( BattleInfo.Team team )
	{
		SetTarget( null, team );
	}

	public void SetTarget( BattleAvatar<T> avatar, BattleInfo.Team team )
	{
		// チュートリアル中のターゲットは変わらない
		if( BattleTutorialManager.IsTutorial )
		{
			// ターゲットを入力できない
			if( !BattleTutorialManager.IsTargetInputEnable )
			{
				return;
			}
			else if( CurrentTargets.Any( x => x != null ) && avatar != null )
			{
				return;
			}
		}

		// Choosing the current target again clears it; choosing a different avatar replaces it.
		CurrentTargets[(int)team] = ReferenceEquals( avatar, CurrentTargets[(int)team] ) ? null : avatar;
	}

	public bool IsTarget( BattleAvatar<T> avatar )
	{
		if( avatar == null ) { return false; }
		// Reading through GetTargetAlly also clears the slot when the stored target has no HP
		// left.
		return ReferenceEquals( GetTargetAlly( avatar.Team ), avatar );
	}

	public bool ExistAnimatingAvatar()
	{
		return GetAllAvatars().Any( a => a.IsAnimating );
	}

	public List<BattleAragamiAvatar<T>> GetAragamiAvatars()
	{
		// Expects every enemy to be a BattleAragamiAvatar: the direct cast throws for any other
		// type, while GetIAragamiAvatars yields null instead.
		return EnemyAvatars.Select( e => (BattleAragamiAvatar<T>)e ).ToList();
	}

	public List<BattleAvatar<T>> GetEnemies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return team == BattleInfo.Team.Ally ? EnemyAvatars : AllyAvatars;
	}

	public List<BattleAvatar<T>> GetAllies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return team == BattleInfo.Team.Ally ? AllyAvatars : EnemyAvatars;
	}

	public List<BattleAvatar<T>> GetAliveAlly( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return GetAllies( team ).WhereOrEmpty( f => f.HasHp ).ToList();
	}

	public BattleAvatar<T> GetTargetAlly( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		var current = CurrentTargets[(int)team];
		// A target that has run out of HP is dropped when it is read, so callers never receive a
		// defeated target.
		if( current != null && !current.HasHp )
		{
			CurrentTargets[(int)team] = null;
			current = null;
		}

		return current;
	}

	public BattleAvatar<T> GetTargetEnemy( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		// Swaps sides: for Ally it reads the Enemy slot, which holds the enemy avatar the ally
		// side has targeted.
		team = team == BattleInfo.Team.Ally ? BattleInfo.Team.Enemy : BattleInfo.Team.Ally;
		return GetTargetAlly( team );
	}

	public IEnumerable<BattleAvatar<T>> GetIAllies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return GetAllies( team );
	}

	public IEnumerable<BattleAvatar<T>> GetIAliveAllies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return GetAllies( team ).WhereOrEmpty( c => c.HasHp );
	}

	public bool HasSurvivor( BattleInfo.Team team )
	{
		var list = GetAllies( team );
		// A null list, such as the enemy side before SetEnemy, counts as having no survivors.
		if( list != null )
		{
			for( int i = 0 ; i < list.Count ; ++i )
			{
				if( list[i].HasHp )
				{
					return true;
				}
			}
		}
		return false;
	}

	public IEnumerable<BattleAvatar<T>> GetIEnemies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return GetEnemies( team );
	}
	public IEnumerable<BattleAvatar<T>> GetIAliveEnemies( BattleInfo.Team team = BattleInfo.Team.Ally )
	{
		return GetEnemies( team ).WhereOrEmpty( c => c.HasHp );
	}

	public IEnumerable<BattleAragamiAvatar<T>> GetIAragamiAvatars()
	{
		foreach( var avatar in this.GetIEnemies( BattleInfo.Team.Ally ) )
		{
			// The as cast yields null for an enemy that is not an Aragami avatar instead of
			// throwing.
			yield return avatar as BattleAragamiAvatar<T>;
		}
	}

	/// <summary>
	/// 今の所、味方チームかどうか
	/// </summary>
	public IEnumerable<BattleYaorozuAvatar<T>> GetIYaorozuAvatars()
	{
		// Cast is lazy, so an ally that is not a Yaorozu avatar throws only when enumeration
		// reaches it.
		return GetIAllies( BattleInfo.Team.Ally ).Cast<BattleYaorozuAvatar<T>>();
	}

	/// <summary>
	/// The lists are read only when enumeration runs; a null enemy list throws at that point, after
	/// all allies have been yielded.
	/// </summary>
	public IEnumerable<BattleAvatar<T>> GetAllAvatars()
	{
		foreach( var a in AllyAvatars )
		{
			yield return a;
		}

		foreach( var e in EnemyAvatars )
		{
			yield return e;
		}
	}

	public bool Exist( BattleInfo.Team team, Func<BattleAvatar<T>, bool> predicate )
	{
		var allies = GetAllies( team );
		for( int i = 0 ; i < allies.CountOrDefault() ; i++ )
		{
			if( predicate( allies[i] ) )
				return true;
		}

		return false;
	}

	public int Count( BattleInfo.Team team, Func<BattleAvatar<T>, bool> predicate )
	{
		var allies = GetAllies( team );
		int count = 0;
		for( int i = 0 ; i < allies.CountOrDefault() ; i++ )
		{
			if( predicate( allies[i] ) )
				count++;
		}

		return count;
	}
}
