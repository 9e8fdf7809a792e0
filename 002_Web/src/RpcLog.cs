using System;

/// <summary>
/// バッファフルで破棄した送信ログをデバイスへ保存する為のクラス
/// </summary>
[Serializable]
class RpcLog
{
	/// <summary>
	/// 送信データ開始時間
	/// </summary>
	public long timestamp_;

	/// <summary>
	/// 送信データ
	/// </summary>
	public RpcTargets targets_;

	/// <summary>
	/// 送信容量(Byte)
	/// </summary>
	public int bufferSize_;
}
