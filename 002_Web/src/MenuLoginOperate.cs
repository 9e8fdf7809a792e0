/*
 * Sends the login bonus check-in request. On a Complete result it copies the server's current day
 * number into the stored login bonus data. It also passes the returned begin and end dates to the
 * login check window. IsError is true after Execute for any other result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Web;
/// <summary>
/// 日付更新ダイレクト操作用
/// </summary>
public class MenuLoginOperate {
	/* プロパティ */
	public bool IsError { get; private set; }
	/* 関数 */
	public MenuLoginOperate()
	{
		webOp_ = new MenuWebUtility<RequestLoginBonusCheckIn, ResponseLoginBonusCheckIn>();
		IsError = false;
	}
	/// <summary>
	/// 日付OP実行
	/// </summary>
	public IEnumerator Execute()
	{
		IsError = false;
		//日数更新
		RequestLoginBonusCheckIn request = new RequestLoginBonusCheckIn();
		
		yield return webOp_.ExecuteCoroutine(request);
		// Set before the check, so any result other than Complete leaves the error flag on.
		IsError = true;
		if (webOp_.Result == MenuWebUtility<RequestLoginBonusCheckIn, ResponseLoginBonusCheckIn>.ResultId.Complete) 
		{
			IsError = false;
			if(null != webOp_.Response)
			{
				UserData userData = Singleton<LoadUserData>.Instance.Data;
				LoginBonusData bonusData = userData.LoginBonus;
				bonusData.CurrentDayNum = webOp_.Response.login_bonus_day_num;
				
				
				DateTime beginDate;
				// When parsing fails, TryParse leaves DateTime.MinValue, and that value is passed
				// to Setup anyway.
				DateTime.TryParse(webOp_.Response.login_bonus_begin_date, out beginDate);
				DateTime endDate;
				DateTime.TryParse(webOp_.Response.login_bonus_end_date, out endDate);
				//ログインチェック情報を更新
				userData.LoginCheck.Setup(beginDate, endDate);
			}
		}
		yield return null;
	}
	/* メンバ変数 */
	private MenuWebUtility<RequestLoginBonusCheckIn, ResponseLoginBonusCheckIn> webOp_ = null;
}
