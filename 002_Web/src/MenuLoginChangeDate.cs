/*
 * Shows the new-day dialog as a coroutine. If the stored login check window does not contain the
 * current local time, it first fetches the login bonus schedule and replaces the stored
 * LoginBonusData. It then runs the check-in request through MenuLoginOperate. Only if that request
 * succeeds does it build the dialog and a transparent tap guard, play the dialog in, wait for a
 * tap and play it out. Destroy removes both objects before and after, guarded by isCreate_.
 * IsError can be read once Execute has finished.
 */
using System;
using System.Collections;

using UnityEngine;

using TMPro;

using starling;

using Web;
/// <summary>
/// 日付更新ダイアログ制御
/// </summary>
public class MenuLoginChangeDate : MonoBehaviour {
	public MenuLoginChangeDate()
	{
	}
	public bool IsError
	{
		get{ return(isError_);}
	}
	public IEnumerator Execute()
	{
		Destroy();
		isError_ = false;

		// The check uses DateTime.Now, which is local time, against the stored window.
		if (false == Singleton<LoadUserData>.Instance.Data.LoginCheck.InDate(DateTime.Now)) {
			//ログインチェック
			yield return UpdateBonusList();
		}
		
		MenuLoginOperate webOp = new MenuLoginOperate();
		yield return webOp.Execute();
		isError_ = webOp.IsError;
		
		if (false == webOp.IsError) 
		{
			yield return Show();
		}
		
		Destroy();
		yield return null;
	}
	private void Destroy()
	{
		if(false == isCreate_)
		{
			return;
		}

		Destroy(panel_.Object);
		Destroy(object_.RootObject);

		panel_ = null;
		object_ = null;
		
		isCreate_ = false;
	}
	private IEnumerator Show()
	{
		//生成
		isCreate_    	= true;
		object_ = new MenuAnimatorObject(transform, cachedObject_.I, "DialogChangeDate");
		
	    Transform child   = object_.RootObject.transform.Find("Date");
    	TextMeshProUGUI msgText   = child.GetComponent<TextMeshProUGUI>();
		msgText.text              = MixedTextMasterData.GetValue("MenuNewDayDialog");

		//タップガード
		panel_    	 	   = new MenuPanelObject(transform, "LoginBonusTapGuard", new Vector3(0.0f,0.0f,0.0f),new Vector2(Screen.width,Screen.height),new Color(1.0f,1.0f,1.0f,0.0f));
		panel_.Object.transform.SetAsLastSibling();
		
		//インシーン
		object_.Animator.In();
		// A fixed half-second wait is used instead of polling the animator state, and another is
		// used after Out.
		yield return new WaitForSeconds(0.5f);

		//プッシュ待ち
		isAnyKeyDown_ = false;
		yield return new WaitUntil(UpdateTap);
		// Cleared again so a later Show starts without a pending press.
		isAnyKeyDown_ = false;
		
		//アウトシーン
		object_.Animator.Out();
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// ログインボーナス設定情報を更新
	/// </summary>
	private IEnumerator UpdateBonusList()
	{
		//ログインボーナス設定情報
		RequestLoginBonusInfo webRequest                      = new RequestLoginBonusInfo();
		MenuWebUtility<RequestLoginBonusInfo, ResponseLoginBonusInfo> webOp = new MenuWebUtility<RequestLoginBonusInfo, ResponseLoginBonusInfo>(); 

		yield return webOp.ExecuteCoroutine(webRequest);
		if (webOp.Result != MenuWebUtility<RequestLoginBonusInfo, ResponseLoginBonusInfo>.ResultId.Complete)
		{
			isError_ = true;
			yield break;
		}
		LoginBonusData bonusData = new LoginBonusData();
		//日付設定
		ResponseLoginBonusInfo response = webOp.Response;
		if(null != response.begin_date) {
			// DateTime.Parse throws FormatException on text it cannot read. A null date leaves the
			// new object's default value.
			bonusData.BeginDate 		= DateTime.Parse(response.begin_date);
		}
		if(null != response.end_date) {
			DateTime endDate = DateTime.Parse(response.end_date);
			// The parsed end date goes through MenuLoginParameter.EndDateAddHMS before it is
			// stored.
			bonusData.EndDate 			= MenuLoginParameter.EndDateAddHMS(endDate);
		}
		
		bonusData.LoginBonusItemList.Clear();
		//ログインボーナス設定
		if(null != response.login_bonus_info) {
			foreach (ResponseLoginBonusInfo.LoginBonusInfo bonus in response.login_bonus_info) {
				LoginBonusItemData itemData;
				itemData = new LoginBonusItemData();
		
				itemData.DayNum = bonus.day_num;
				itemData.Title = bonus.title;
				itemData.Text = bonus.text;
				// Only the first reward of each day is kept. An empty rewards array throws here.
				itemData.Reward  = bonus.rewards[0];
				bonusData.LoginBonusItemList.Add(itemData);
			}
		}
		//更新
		Singleton<LoadUserData>.Instance.Data.LoginBonus = bonusData;
		
		yield return null;
	}
	private bool UpdateTap()
	{
		// A key must go down during the wait, since anyKeyDown is true only on the frame of the
		// press. The call that records the press returns false, and a later call returns true once
		// all keys are released.
		if(false == isAnyKeyDown_)
		{
			isAnyKeyDown_ = Input.anyKeyDown;
			return(false);
		}
		return(true == isAnyKeyDown_ && false == Input.anyKey);
	}
	
	/* メンバ変数 */
	private MenuPanelObject   panel_	= null;
	private MenuAnimatorObject object_	= null;

	private bool 	isCreate_	 = false;
	private bool	isAnyKeyDown_= false;
	private bool  isError_= false;
	
	private CachedGameObject cachedObject_ = new CachedGameObject("UI/LoginBonus/DialogChangeDate");

}
