/*
 * Runs the login bonus presentation as a coroutine. When the stored login bonus data has at least
 * one item, it builds a calendar, a reward confirmation window and a full-screen transparent tap
 * guard under this object. It then steps through: calendar in, wait for a tap, highlight today for
 * two seconds, confirmation in, wait for a tap, confirmation out, stamp today, calendar out.
 * Destroy tears down all three objects before and after the sequence, guarded by isCreate_.
 * UpdateTap and Show share isNext_ to detect one complete press and release.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// ログインボーナスダイアログ制御
/// </summary>
public class MenuLoginBonusDialog : MonoBehaviour {
	public MenuLoginBonusDialog()
	{
	}
	public IEnumerator Execute()
	{
		// Removes objects left by an earlier Show that was not followed by Destroy, so a new run
		// never stacks a second set of dialogs.
		Destroy();
		
		LoginBonusData loginData = Singleton<LoadUserData>.Instance.Data.LoginBonus;
		// With an empty item list nothing is built, and the coroutine only runs the two Destroy
		// calls.
		if (loginData.LoginBonusItemList.Count > 0) 
		{
			yield return Show();
		}
		Destroy();
		yield return null;
	}
	private void Destroy()
	{
		// Show sets isCreate_ before creating the three objects, so the flag tells whether panel_,
		// calender_ and confirm_ are set.
		if(false == isCreate_)
		{
			return;
		}

		Destroy(panel_.Object);
		Destroy(calender_.RootObject);
		Destroy(confirm_.RootObject);
		panel_ = null;
		calender_ = null;
		confirm_ = null;
		
		isCreate_ = false;
	}
	private IEnumerator Show()
	{
		LoginBonusData loginData = Singleton<LoadUserData>.Instance.Data.LoginBonus;
		TimeSpan difTime = loginData.EndDate - loginData.BeginDate;
		
		//生成
		isCreate_    	= true;
		isNext_		 	= false;
		// The slot count includes both ends of the period. For example, a begin date on the 1st
		// and an end date on the 7th at the same clock time give 6 + 1 = 7 days. DayNum2Index
		// picks today's slot.
		calender_ 	 	= new MenuLoginCalender(transform, difTime.Days + 1, loginData.DayNum2Index);
		confirm_  	 	= new MenuLoginConfirm(transform);
		panel_    	 	= new MenuPanelObject(transform, "LoginBonusTapGuard", new Vector3(0.0f,0.0f,0.0f),new Vector2(Screen.width,Screen.height),new Color(1.0f,1.0f,1.0f,0.0f));
		// The guard is created last and moved to the end of the sibling list, so it draws above
		// the calendar and the confirmation window. Being fully transparent, it catches taps
		// without being seen.
		panel_.Object.transform.SetAsLastSibling();
		
		//リソース設定
		calender_.Setup();
		confirm_.Setup();

		//インシーン
		calender_.Animator.In();
		yield return new WaitWhile(()=>
			{
				// Polls layer 0 every frame until the calendar animator reaches its Show state.
				return(false == calender_.Animator.IsName(0,"Show"));
			});

		//カウンタ押し待ち
		yield return new WaitUntil(UpdateTap);
		// Clearing the flag makes the next WaitUntil need a fresh press.
		isNext_  = false;

		//カウンタ演出
		AudioManager.PlaySe(Se.SFlash);
		calender_.StartFlash();
		// The two-second highlight is measured in real UTC time, not in scaled game time.
		DateTime startTime = DateTime.UtcNow;
		yield return new WaitWhile(()=>
			{
				return(startTime.AddSeconds(2.0) > DateTime.UtcNow);
			});
			
		//確認ウインドウ
		AudioManager.PlaySe(Se.SClick);
		confirm_.Animator.In();
		yield return new WaitWhile(()=>
			{
				return(false == confirm_.Animator.IsName(0,"Show"));
			});

		//確認ウインドウ押し待ち
		yield return new WaitUntil(UpdateTap);
		isNext_  = false;
		confirm_.Animator.Out();
		yield return new WaitWhile(()=>
			{
				return(false == confirm_.Animator.IsName(0,"Hide"));
			});

		//スタンプ演出
		calender_.StartStamp();
		AudioManager.PlaySe("SStamp");
		// Ends when today's cell has finished its After state. If there is no today cell,
		// IsStamped is true at once.
		yield return new WaitUntil(()=>
			{
				return(calender_.IsStamped());
			});

		//アウトロ
		calender_.Animator.Out();
		yield return new WaitWhile(()=>
			{
				return(false == calender_.Animator.IsName(0,"Hide"));
			});
	}
	
	private bool UpdateTap()
	{
		if(Input.anyKeyDown)
		{
			isNext_ = true;
		}
		// Returns true only after a press has been seen and every key or button has been released,
		// so each wait ends on the release. Resetting isNext_ after each wait stops one press from
		// ending two waits.
		return(true == isNext_ && false == Input.anyKey);
	}
	
	/* メンバ変数 */
	private MenuLoginCalender calender_ = null;
	private MenuLoginConfirm confirm_	= null;
	private MenuPanelObject   panel_	= null;
		
	private bool isNext_    = false;
	private bool isCreate_	= false;}
