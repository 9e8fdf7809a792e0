using UnityEngine;

/// <summary>
/// 横方向に移動させる
/// </summary>
public class MenuHorizontalMove : RunningStream
{
	/// <summary>
	/// Seconds for a full 0 to 1 move; zero or less means the move finishes in one frame.
	/// </summary>
	private float denTime_;
	private Vector3 basePos_;

	/// <summary>
	/// 指定開始位置から横方向に移動させる
	/// </summary>
	public MenuHorizontalMove( Vector3 basePos, float width, float moveTime )
	{
		// Stored as the full move duration; Update divides deltaTime by it each frame.
		denTime_ = moveTime;
		Rate = 0.0f;
		Sign = 0.0f;
		Width = width;
		basePos_ = basePos;
		// Position starts at the base and MoveEnd resets it there, so the base is the rest
		// position after every finished move.
		Position = basePos_;
		IsMoving = false;
		IsSwitch = false;
		IsRestoring = false;
	}

	/// <summary>
	/// 対象の位置を取得
	/// </summary>
	public Vector3 Position
	{
		get;
		private set;
	}

	/// <summary>
	/// 移動中か？
	/// </summary>
	public bool IsMoving
	{
		get;
		private set;
	}

	/// <summary>
	/// 処理可能か？
	/// </summary>
	public bool IsEnable
	{
		get
		{
			return !IsMoving;
		}
	}

	/// <summary>
	/// スワイプは成功しているか？
	/// </summary>
	public bool IsSwitch
	{
		get;
		private set;
	}

	/// <summary>
	/// 復元中なのか？
	/// </summary>
	public bool IsRestoring
	{
		get;
		private set;
	}

	/// <summary>
	/// 移動符号を取得
	/// </summary>
	public float Sign
	{
		get;
		private set;
	}

	/// <summary>
	/// 進み具合を取得
	/// </summary>
	public float Rate
	{
		get;
		private set;
	}

	/// <summary>
	/// 移動幅を取得
	/// </summary>
	public float Width
	{
		get;
		private set;
	}

	/// <summary>
	/// 復元時の進み具合を設定取得
	/// </summary>
	public float RestoreRate
	{
		get;
		set;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update( bool isRestore, float swipeTime )
	{
		// 移動中フラグ
		bool isMoving = false;

		// 復元中フラグ
		IsRestoring = false;

		// 移動指定があるか？
		if( Sign != 0.0f )
		{
			// 移動中とする
			isMoving = true;

			// 1.0fをnsecで割って時間と対応する比率を求める
			float work = 1.0f;
			if( denTime_ > 0.0f )
			{
				// Rate gains deltaTime/moveTime per frame, so 0.5 s at 60 fps adds about 0.033; a
				// moveTime of zero or less makes one frame cover the whole move.
				work = (Time.deltaTime / denTime_);
			}

			// 戻るフラグが有効、かつmin/maxとの差が一定値以下なら
			if( isRestore == true && MenuSwipeComponent.IsMoveCheck( Rate, swipeTime ) == false )
			{
				// 戻る方向で加算する
				work = -work;

				// 復元中
				IsRestoring = true;
			}

			// 移動割合を更新する
			Rate = Mathf.Clamp( Rate + work, 0.0f, 1.0f );

			// 移動割合に応じて位置を設定する
			SetPosition( Rate * Sign );

			// min/maxに達したか？
			if( Rate <= 0.0f )
			{
				// 移動終了
				MoveEnd();

				// 戻る状態にする
				IsSwitch = false;

				// 移動終了に見せる
				isMoving = false;
			}
			else if( Rate >= 1.0f )
			{
				// 移動終了である
				MoveEnd();

				// スワイプ成功状態にする
				IsSwitch = true;

				// 移動終了に見せる
				isMoving = false;
			}
		}
		
		// 移動中か？
		IsMoving = isMoving;
	}

	/// <summary>
	/// 方向を指定する
	/// </summary>
	public void SetSign( float sign )
	{
		// 移動符号のみ設定を行なう
		Sign = ( sign >= 0.0f ) ? 1.0f : -1.0f;
	}
	
	/// <summary>
	/// 進みを基準にして移動を行なう
	/// </summary>
	public void SetPosition( float rate )
	{
		// -1.0f～+1.0fのクランプ
		rate = Mathf.Clamp( rate, -1.0f, 1.0f );

		// 方向付けをする
		SetSign( rate );

		// 進み具合を設定する
		Rate = Mathf.Abs( rate );

		// 座標を予め保存しておいた座標と幅の割合から設定する
		Position = basePos_ + new Vector3( Width * rate, 0.0f, 0.0f );
	}
	
	/// <summary>
	/// 移動終了処理
	/// </summary>
	private void MoveEnd()
	{
		// 方向情報を落とす
		Sign = 0.0f;

		// 進みを落とす
		Rate = 0.0f;

		// 規定位置に設定する
		Position = basePos_;
	}
}
