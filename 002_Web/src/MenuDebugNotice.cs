/*
 * Debug page holding a requested date-time string and a flag for also fetching data whose enabled
 * flag is false. Both are exposed read-only to other code, and the labels show the expected date
 * format.
 */
using UnityEngine;

public class MenuDebugNotice : SingletonBehaviour<MenuDebugNotice>
{
	private string datetime_;
	private bool isViewUnavailable_;
	public string Datetime{get{return datetime_;}}
	public bool IsViewUnavailable{get{return isViewUnavailable_;}}
	
    /// <summary>
    /// 開始関数
    /// </summary>
    private void Start()
	{
		var debugView = DebugScrollView.Create(this.transform);
		// Both values reset each time the page starts, so an empty date-time is the default; the
		// label says the server clock is used then.
		datetime_ = string.Empty;
		isViewUnavailable_ = false;

		debugView.ADD_LABEL(StringExtensions.Formats("<size=24>## 取得したい日時 フォーマット = {0}</size>", "2017-01-01 00:00:00"));
		debugView.ADD_LABEL(StringExtensions.Formats("<size=24>## 指定がない場合はサーバの時計を使用します</size>", WebOperator.GameServerUrl));
		debugView.ADD_FIELD<string>("取得したい日時", (string e) => { datetime_ = e; }, () => { return datetime_; });
		debugView.ADD_TOGGLE ("<size=24>有効化フラグが false のデータも取得する</size>", (bool e) => { isViewUnavailable_ = e; }, () => {return isViewUnavailable_;}, isViewUnavailable_);
	}
}
