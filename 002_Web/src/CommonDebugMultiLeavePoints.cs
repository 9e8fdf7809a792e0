/*
 * Names the points in boss battles, normal battles and quiz flows where a disconnect can be set,
 * for a debug page with its own title. LEAVE_IF_BE_SET_SO and CLEAR carry the debug symbol's
 * Conditional attribute, so the compiler drops every call to them in builds where that symbol is
 * undefined.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics;
using UniRx;

public class CommonDebugMultiLeavePoints : DebugPage
{
	public enum LeavePoint
	{
		MULTIBATTLE_BEFORE_SPAWN_FOG,            //	ボス戦－濃霧演出前
		MULTIBATTLE_BEFORE_ON_MULTI_BATTLE,      //	ボス戦－RPC
		MULTIBATTLE_AFTER_ON_MULTI_BATTLE,       //	ボス戦－RPC後
		BATTLE_BEFORE_SPAWN_FOG,    //	通常戦－濃霧演出前
		BATTLE_BEFORE_ON_BATTLE,    //	通常戦－RPC前
		BATTLE_AFTER_ON_BATTLE,     //	通常戦－RPC後
		QUIZ_BEFORE_QUIZ,           //	やおろず－クイズ前
		QUIZ_BEFORE_MY_ANSWER,      //	やおろず－自分のクイズ回答前
		QUIZ_AFTER_MY_ANSWER,       //	やおろず－自分のクイズ回答後
		QUIZ_AFTER_OTHER_ANSWER,    //	やおろず－自分以外のクイズ回答後
		QUIZ_AFTER_QUIZ,            //	やおろず－クイズ後
	}
	/// <summary>
	/// Either no leaving, or leaving the room.
	/// </summary>
	public enum LeaveType
	{
		NoLeave,
		Room,
	}

	void Start()
	{
	}

	static void GET_TITLE_AND_GROUP(LeavePoint point, ref string title, ref string group)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void LEAVE_IF_BE_SET_SO(LeavePoint point)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void CLEAR()
	{
	}

	public override string Name { get { return "切断タイミング"; } }

	/// <summary>
	/// Compares points by enum value and hashes them by their underlying int. The constructor is
	/// private, so default_ is the only instance.
	/// </summary>
	public class PointEqualityComparer : IEqualityComparer<LeavePoint>
	{
		PointEqualityComparer() { }
		public static readonly PointEqualityComparer default_ = new PointEqualityComparer();

		public bool Equals(LeavePoint x, LeavePoint y) { return x == y; }
		public int GetHashCode(LeavePoint obj) { return (int)obj; }
	}
}
