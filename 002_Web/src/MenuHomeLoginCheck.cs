/*
 * Watches for the daily reset while the home screen is up, then shows the login bonus, running a
 * date-change step first when needed. Start caches the last login time and attaches the two dialog
 * components. Update polls IsShowLoginBonus each frame and starts ShowDialogCoroutine when it
 * returns true. The isDoCoroutine_ flag keeps only one run going at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuHomeLoginCheck : MonoBehaviour
{
	//-------------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
		var userData = Singleton<LoadUserData>.Instance.Data;
		var playerData = userData.Player;
		loginTime_ = playerData.LatestLoginTime;
		isDoCoroutine_ = false;
		isChangeDate_ = false;

		changeDate_ = MenuRoot.HeaderFooter.gameObject.AddComponent<MenuLoginChangeDate>();
		bonusDialog_ = MenuRoot.HeaderFooter.gameObject.AddComponent<MenuLoginBonusDialog>();
	}

	//-------------------------------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if(!IsShowLoginBonus()) return;

		if(!isDoCoroutine_)
		{
			isDoCoroutine_ = true;
			StartCoroutine(ShowDialogCoroutine());
		}
	}

	//-------------------------------------------------------------
	private bool IsShowLoginBonus()
	{
		if(isDoCoroutine_)
		{
			return false;
		}

		if(LoadUserData.User.PlayerDoneCondition == MenuProperty.PlayerDone.None)
		{
			return false;
		}

		if(Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
		{
			return false;
		}

		// The reset time defaults to midnight today and is replaced by the setting data's update
		// time when MenuManager exists.
		DateTime clearTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		if(SingletonBehaviour<MenuManager>.IsValid) clearTime = SingletonBehaviour<MenuManager>.Instance.SettingData.GetDateUpdatedTime();

		// A login at or after the reset time means the bonus was already handled. A last login at
		// 23:50 yesterday, with the reset at 00:00 and the time now 00:05, falls through to show
		// it.
		if(loginTime_.CompareTo(clearTime) >= 0)
		{
			return false;
		}

		if(DateTime.Now.CompareTo(clearTime) >= 0)
		{
			// Before returning true, this records whether the login check time predates the reset,
			// clears today's move distance and switches to daily challenge mode. These steps run
			// once per trigger, because Update sets isDoCoroutine_ right after.
			var userData = Singleton<LoadUserData>.Instance.Data;
			isChangeDate_ = userData.LoginCheck.CheckTime.CompareTo(clearTime) < 0;
			Singleton<MenuLocalDataUtility>.Instance.ClearTodaysMoveDistance();
			Singleton<LoadUserData>.Instance.Data.ChallengeMode = MenuChallengeManager.Mode.Daily;
			return true;
		}

		return false;
	}

	//-------------------------------------------------------------
	private IEnumerator ShowDialogCoroutine()
	{
		isDoCoroutine_ = true;

		if(isChangeDate_)
		{
			isChangeDate_ = false;
			// If the date change fails, the coroutine stops with isDoCoroutine_ still set, so this
			// component does not try again.
			yield return changeDate_.Execute();
			if(changeDate_.IsError)
			{
				yield break;
			}
			yield return null;
		}

		var playerData = Singleton<LoadUserData>.Instance.Data.Player;
		// The login time is moved to now before the dialog shows, so IsShowLoginBonus stays false
		// once the flag clears.
		playerData.LatestLoginTime = DateTime.Now;
		loginTime_ = playerData.LatestLoginTime;
		yield return bonusDialog_.Execute();
		isDoCoroutine_ = false;
	}

	//-------------------------------------------------------------
	private DateTime loginTime_;
	private bool isDoCoroutine_;
	private bool isChangeDate_;
	private MenuLoginChangeDate changeDate_;
	private MenuLoginBonusDialog bonusDialog_;
}
