/*
 * Builds one debug toggle for each non-public instance field of CommonDebugFlgs whose name matches
 * "flg", digits and an underscore. Each toggle writes its state into the bound instance by
 * reflection, and BIND hands over that instance when the page is added.
 */
using System.Text.RegularExpressions;

public class CommonDebugFlgToggles : DebugPage
{
	CommonDebugFlgs flg_;

	/// <summary>
	/// 表示名
	/// </summary>
	/// <value>The name.</value>
	public override string Name { get { return "フラグ"; } }
	
    /// <summary>
    /// 開始関数
    /// </summary>
    void Start()
	{
		var debugView = DebugScrollView.Create(this.transform);
		var reg = new Regex("flg[0-9]+_");
		foreach (var x in typeof (CommonDebugFlgs).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
		{
			if(reg.IsMatch(x.Name))
			{
				var tmp = x;
				// The copy ties each lambda to its own field, and flg_ is read at toggle time.
				debugView.ADD_TOGGLE(x.Name, b => tmp.SetValue(flg_, b));
			}
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void BIND(CommonDebugFlgs flgs, DebugHeader header)
	{
		var tmp = header.AddContent<CommonDebugFlgToggles>();
		tmp.flg_ = flgs;
	}
}
