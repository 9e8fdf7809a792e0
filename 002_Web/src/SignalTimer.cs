/*
 * Counts down a duration in scaled game time and calls a callback when it runs out, optionally
 * repeating. UpdateCoroutine subtracts the Timer's elapsed time on each step and skips steps while
 * paused; CallSignalTimer advances that coroutine by hand, one step per Update call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 指定した時間に指定した関数を呼び出す、シグナルタイマー
 * @article	任意のタイミングで関数を呼び出せる便利君
 */
public class SignalTimer
{
	/*---------------------------------------
	 * 静的メンバ変数
	 *---------------------------------------*/

	/** 不活性な実行用関数 */
	private static Action NoopCallback;

	/*---------------------------------------
	 * シグナルタイマー生成器
	 *---------------------------------------*/

	/** static constructor */
	static SignalTimer()
	{
		NoopCallback = () => {};
	}

	/** constructor */
	public SignalTimer( float duration, bool recursive, Action callback )
	{
		this.Timer		= new Timer ();
		this.Callback	= callback;
		this.Duration	= duration;
		this.Remain		= this.Duration;
		this.Recursive	= recursive;
	}

	/*---------------------------------------
	 * メンバー変数アクセス
	 *---------------------------------------*/

	private bool	pause_	= false;
	private Action	callback_ = null;

	/** 呼び出す関数を設定する */
	public Action Callback
	{
		set
		{
			// A null callback becomes the shared no-op, so the coroutine can call callback_
			// without a null check.
			callback_ = (value == null) ? SignalTimer.NoopCallback : value;
		}
		get
		{
			return callback_;
		}
	}

	/** 待機 */
	public bool Pause
	{
		get
		{
			return pause_;
		}
		set
		{
			if ( value == false && pause_ == true )
			{
				Timer.restart ();
			}
			pause_ = value;
		}
	}

	/** タイマー */
	protected Timer Timer
	{
		get;
		set;
	}

	/** シグナル発生間隔 */
	public float Duration
	{
		get;
		protected set;
	}

	/** 発生までの残り時間 */
	public float Remain
	{
		get;
		protected set;
	}

	/** 残り時間比 */
	public float RamainRate
	{
		get
		{
			// Fraction of the duration already used: Duration 2 with Remain 0.5 gives 0.75.
			return ( this.Duration - this.Remain ) / this.Duration;
		}
	}

	/** 繰り返し */
	public bool Recursive
	{
		get;
		set;
	}

	/** 規定時間を満たしているなら、true */
	public bool Full
	{
		get
		{
			return Remain <= 0f;
		}
	}
	/** Yield Instruction */
	public IEnumerator UpdateCoroutine()
	{
		do
		{
			this.Remain	= this.Duration;
			while ( 0f < this.Remain )
			{
				if ( this.Pause == false )
				{
					this.Timer.restart();

					yield return null;

					// Subtracts time since the restart before the yield, clamped at zero; a
					// Duration of zero or less skips the loop and fires at once.
					Remain	= Mathf.Max( 0f, Remain - Timer.elapsed );
				}
				else
				{

					yield return null;
				}
			}

			// Recursive is read after the callback, so the callback can clear it to stop the
			// repeat.
			callback_();

		} while ( this.Recursive == true );
	}
}

public class CallSignalTimer : SignalTimer
{
	public CallSignalTimer( float duration ) : this( duration, null )
	{}
	public CallSignalTimer( float duration, Action callback ) : this( duration, false, callback )
	{}
	public CallSignalTimer( float duration, bool recursive, Action callback ) : base ( duration, recursive, callback )
	{
		// The first Update builds a fresh coroutine and later ones advance it; Reset brings Start
		// back.
		updater_ = Start;
	}

	private IEnumerator enumrotor_	= null;
	private Action updater_ = null;
	private void Start()
	{
		enumrotor_  = this.UpdateCoroutine ();
		updater_    = Wait;

		Wait ();
	}

	private void Wait()
	{
		enumrotor_.MoveNext ();
	}
	public void Update ()
	{
		updater_ ();
	}

	public void Reset()
	{
		updater_ = Start;
	}
}
