/*
 * Shows live debug values as rows on a debug page. Each key gets one label row in a table that is
 * created on first use. Watched getters rewrite their row whenever the observed value changes.
 * Start watches two network flags, and the static LOG and OBSERVE helpers let other code push or
 * watch values while accepting a null page.
 */
using System.Diagnostics;
using AlneTec;
using UniRx;

public class CommonDebugDisplayLog : DebugPage
{
	Table table_;
	/// <summary>
	/// 表示名
	/// </summary>
	/// <value>The name.</value>
	public override string Name { get { return "ログ"; } }
	
	Table MyTable
	{
		// The table is built under this page's transform on first access.
		get{ return table_ ?? (table_ = Table.Create<Table>(this.transform)); }
	}

    /// <summary>
    /// 開始関数
    /// </summary>
    void Start()
	{
		Observe<bool>("MonobitNetwork.inRoom", () => MonobitNetwork.inRoom);
		Observe<bool>("MonobitNetwork.isConnect", () => MonobitNetwork.isConnect);
	}
	
	void Observe<T>(string key, System.Func<T> getter)
	{
		// A key that already has a row is not watched again, but the row only appears once its
		// first value has been logged.
		if(MyTable.HasKey(key)) { return; }
		this.UpdateDistinctUntilChanged(_ => getter()).Subscribe(value => Log(key, value));
	}

	void Log<T>(string key, T text)
	{
		if(MyTable.HasKey(key) == false)
		{
			MyTable.ADD_LABEL(key, string.Empty);
		}
		// For key "MonobitNetwork.inRoom" the row reads "[MonobitNetwork.inRoom] " followed by the
		// value.
		MyTable.GetColumnOrDefaultAs<DebugScrollViewColumnLabel>(key).Label = StringExtensions.Formats("[{0}] {1}", key, text);
	}

	/// <summary>
	/// Calls are removed at compile time unless TL_DEBUG is defined.
	/// </summary>
	[Conditional("TL_DEBUG")]
	public static void LOG<T>(CommonDebugDisplayLog instance, string key, T text)
	{
		if(instance == null) { return; }
		instance.Log(key, text);
	}

	[Conditional("TL_DEBUG")]
	public static void OBSERVE<T>(CommonDebugDisplayLog instance, string key, System.Func<T> getter)
	{
		if(instance == null) { return; }
		instance.Observe(key, getter);
	}
	public class Table : DebugScrollViewBase<string> { }
}
