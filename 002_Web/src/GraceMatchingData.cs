/// <summary>
/// 抱擁の組み合わせデータ
/// </summary>
public class GraceMatchingData
{
	// コンストラクタ
	public GraceMatchingData( GraceMatchingMasterData data, bool isMatching )
	{
		this.data_       = data;
		this.isMatching_ = isMatching;
	}
	
	/// <summary>
	/// マスターデータを取得
	/// </summary>
	public GraceMatchingMasterData MasterData
	{
		get
		{
			return this.data_;
		}
	}
	
	/// <summary>
	/// 本組み合わせになったかどうか
	/// </summary>
	public bool IsMatching
	{
		get
		{
			return this.isMatching_;
		}
		set
		{
			this.isMatching_ = value;
		}
	}

	/// <summary>
	/// デバッグ用マッチングフラグの設定を行う
	/// </summary>
	/// <param name="enable"></param>
	[System.Diagnostics.Conditional( "TL_DEBUG" )]
	public void DEBUG_MATCH( bool enable )
	{
		// With the TL_DEBUG symbol undefined, calls to this method are removed at compile time.
		this.isMatching_ = enable;
	}

	/// <summary>
	/// マスターデータ
	/// </summary>
	private GraceMatchingMasterData data_;

	/// <summary>
	/// 本組み合わせになったかどうか
	/// </summary>
	private bool isMatching_;
}
