/*
 * Debug menu page with a title-scene button, a label showing the server URL, and three settings
 * used elsewhere. A single-player multi flag is applied through GET_IS_ENABLE_SINGLE_MULTI, and a
 * receipt-check failure flag is read through GET_IS_FAILED_CHECK_RECIPT. An integer field edits
 * the list-screen rigor time stored in MenuManager settings.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューデバッグ共通
/// </summary>
public class MenuDebugCommon : SingletonBehaviour<MenuDebugCommon>
{
    private bool isEnableSingleMulti_;
    /// <summary>
    /// Static, so the value outlives the page instance and can be read without it.
    /// </summary>
    private static bool isFailedCheckRecipt_ = false;
	
    public static bool GET_IS_FAILED_CHECK_RECIPT() { return isFailedCheckRecipt_; }
    /// <summary>
    /// Can only turn the button on, and does so only when the singleton exists with the flag set;
    /// calls vanish unless TL_DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    public static void GET_IS_ENABLE_SINGLE_MULTI(ref Button sallyBtn)
    {
        if (MenuDebugCommon.IsValid == true &&
            MenuDebugCommon.Instance.isEnableSingleMulti_ == true)
        {
            // まだボタンが選択不可だったら選択できるようにする
            if (sallyBtn.interactable == false)
            {
                sallyBtn.interactable = true;
            }
        }
    }

    /// 八百万一覧画面にて、リストデータ検索の硬直時間(ミリ秒に変換して返す)
    private int GetYaorozuTableScreenRigorControlSec()
    {
        // The field shows -1 while MenuManager is not valid.
        int ret = -1; // 無効値を初期値とする
        if (MenuManager.IsValid == true) {
            ret = (int)MenuManager.Instance.SettingData.YaorozuListScreenRigorControlMilliSec;
        }
        return ret;
    }

    private void SetYaorozuTableScreenRigorControlSec(int e)
    {
        if (MenuManager.IsValid == true) {
            // Input is dropped while MenuManager is not valid.
            MenuManager.Instance.SettingData.YaorozuListScreenRigorControlMilliSec = e;
        }
    }


    /// <summary>
    /// 開始関数
    /// </summary>
    private void Start()
    {
		DebugScrollView debugView;

		debugView = DebugScrollView.Create(this.transform);

        debugView.ADD_BUTTON("タイトルへ", () =>
		{
			ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).Subscribe().AddTo(this.gameObject);
		});

		debugView.ADD_LABEL (StringExtensions.Formats ("<size=24><color=#FF0000>接続先URL {0}</color></size>", WebOperator.GameServerUrl)).LabelText.resizeTextForBestFit = true;
		
		debugView.ADD_TOGGLE("マルチを一人でも可能にする", (bool e) =>
		{
			isEnableSingleMulti_ = e;
		}, () => { return isEnableSingleMulti_; });

		// The field is limited to integer input and reads its initial value through the getter.
		debugView.ADD_FIELD<int>("一覧作成時の硬直制限時間", SetYaorozuTableScreenRigorControlSec, GetYaorozuTableScreenRigorControlSec, InputField.ContentType.IntegerNumber);
		
		debugView.ADD_TOGGLE("課金 購入時にレシピチェックを失敗する", (bool e) =>
		{
			isFailedCheckRecipt_ = e;
		}, () => { return isFailedCheckRecipt_; });
	}
}
