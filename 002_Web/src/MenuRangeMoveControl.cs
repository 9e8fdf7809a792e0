using UnityEngine;

/// <summary>
/// メニュー内で割合動作を制御するためのクラス
/// </summary>
public class MenuRangeMoveControl
{
	/// <summary>
	/// constructor
	/// </summary>
	public MenuRangeMoveControl( float moveTime = 1.0f )
	{
		// range_ starts at 1 so Calculate never divides by zero before Setup.
		range_ = 1;
		target_ = 0;
		IsMoveEnd = false;
		// Stored as a reciprocal: moveTime 0.5 gives 2, so Rate reaches 1 after 0.5 s; moveTime 0
		// gives infinity.
		denTime_ = 1.0f / moveTime;
		Rate = 0.0f;
	}

	/// <summary>
	/// 指定終了確認
	/// </summary>
	public bool IsMoveEnd
	{
		get;
		private set;
	}

	/// <summary>
	/// 0.0f ～ 1.0fの割合を算出する
	/// </summary>
	public float Rate
	{
		get;
		private set;
	}

	/// <summary>
	/// 設定
	/// </summary>
	public void Setup( int range, int target, int start )
	{
		// 最大数を設定
		range_ = range;

		// 範囲が0以下になっているなら1にしておく
		if( range_ <= 0 )
		{
			range_ = 1;
		}

		// 設定先を求める
		target_ = start + target;

		// 移動先が対象を越えていないか
		if( target_ > range_ )
		{
			// The target is capped at range, so the counter stops at most at range.
			target_ = range_;
		}

		// 時間を求める
		numTime_ = (float)start / (float)range_;
		
		// 指定終了を下げる
		IsMoveEnd = false;
		
		// SUMから求める
		float sum = numTime_ * denTime_;
		
		// クランプして保存
		Rate = Mathf.Clamp( sum, 0.0f, 1.0f );
	}

	/// <summary>
	/// 計算
	/// </summary>
	public int Calculate()
	{
		// 進める
		numTime_ += Time.deltaTime;
		
		// 計算
		float sum = numTime_ * denTime_;
		
		// クランプして保存
		Rate = Mathf.Clamp( sum, 0.0f, 1.0f );
		
		// 数値を取得
		int result = (int)( range_ * Rate );
		
		// 現在値を超えていたら
		if( result >= target_ )
		{
			// 指定値に設定をする
			result = target_;
			
			// 移動終了に設定する
			IsMoveEnd = true;

			// 到達割合を設定する
			Rate = (float)target_ / range_;
		}
		
		// 返す
		return result;
	}

	/// <summary>
	/// 最大数
	/// </summary>
	private int range_;

	/// <summary>
	/// 指定数
	/// </summary>
	private int target_;

	/// <summary>
	/// 分子と換算する時間
	/// </summary>
	private float numTime_;

	/// <summary>
	/// 分母とする時間
	/// </summary>
	private readonly float denTime_;
}
