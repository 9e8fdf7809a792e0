using UnityEngine;

/// <summary>
/// Tracks whether the last trigger sent was In, so In and Out only fire alternately and repeat
/// calls return false.
/// </summary>
public class MenuInOutAnimator
{
	private Animator animator_;
	private bool isIn_;

	/// <summary>
	/// アニメータを登録する
	/// </summary>
	public MenuInOutAnimator( Animator animator )
	{
		animator_ = animator;
		// Starts as out, so the first accepted call is In and a leading Out is ignored.
		isIn_ = false;
	}

	/// <summary>
	/// Animatorデータ登録確認
	/// </summary>
	public bool IsEnable
	{
		get
		{
			return (animator_ != null);
		}
	}

	/// <summary>
	/// 再生速度
	/// </summary>
	public float PlaySpeed
	{
		get
		{
			return animator_.speed;
		}
		set
		{
			animator_.speed = value;
		}
	}

	/// <summary>
	/// イン再生指令
	/// </summary>
	public bool In()
	{
		// 成功確認
		bool isSuccess = false;

		// 既にイン再生中なら終了
		if( isIn_ == true )
		{
			return isSuccess;
		}

		// 無効なアニメータなら終了
		if( IsEnable == false )
		{
			return isSuccess;
		}

		// イン再生フラグ設定
		isIn_ = true;

		// イン再生指令
		animator_.SetTrigger( "In" );

		// 成功
		isSuccess = true;

		// 成功
		return isSuccess;
	}

	/// <summary>
	/// アウト再生指令
	/// </summary>
	public bool Out()
	{
		// 成功確認
		bool isSuccess = false;

		// アウト再生中でなければ終了
		if( isIn_ == false )
		{
			return isSuccess;
		}

		// 無効なアニメータなら終了
		if( IsEnable == false )
		{
			return isSuccess;
		}

		// アウト再生フラグの解除
		isIn_ = false;

		// アウト再生指令
		animator_.SetTrigger( "Out" );

		// 成功
		isSuccess = true;

		// 成功
		return isSuccess;
	}

	/// <summary>
	/// 更新方法を設定する
	/// </summary>
	public void SetUpdateMode( AnimatorUpdateMode mode )
	{
		// Has no null check, unlike In and Out; call only when IsEnable is true.
		animator_.updateMode = mode;
	}

	/// <summary>
	/// 動作中のアニメーションが指定されているか取得
	/// </summary>
	public bool IsName( int layer, string name )
	{
		// return
		if( IsEnable == false )
		{
			// With no animator, report a match so callers waiting on a state do not block.
			return true;
		}
		// return
		return animator_.GetCurrentAnimatorStateInfo( layer ).IsName( name );
	}

	/// <summary>
	/// 動作中のアニメーションの再生割合を取得
	/// </summary>
	public float NormalizedTime( int layer )
	{
		// return
		if( IsEnable == false )
		{
			// With no animator, report the animation as finished (1.0) for the same reason.
			return 1.0f;
		}
		// return
		return animator_.GetCurrentAnimatorStateInfo( layer ).normalizedTime;
	}
}
