/// <summary>
/// メニュー用イベントデータ情報.
/// </summary>
public class MenuEventData
{
	/// <summary>イベントのマスターデータ.</summary>
	EventMasterData masterData_;

	/// <summary>グローバルイベント専用フラグ.</summary>
	bool isGlobal_;

	/// <summary>イベントのマスターデータ.</summary>
	public EventMasterData MasterData { get { return this.masterData_; } }
	/// <summary>グローバルイベント専用フラグ.</summary>
	public bool IsGlobalEvent { get { return this.isGlobal_; } }

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuEventData(EventMasterData masterData, bool isGlobal)
	{
		// Both values are set only here and afterwards can only be read through MasterData and
		// IsGlobalEvent. The stored master data is the reference that was passed in.
		this.masterData_ = masterData;
		this.isGlobal_ = isGlobal;
	}
}
