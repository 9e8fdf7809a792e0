/*
 * Shows an age verification dialog with year and month fields, checks the entry locally and
 * registers the birthday with the server. Apply starts ButtonCallbackCoroutine on a component
 * added to the dialog root. While that coroutine runs, isDoCoroutine_ makes both buttons do
 * nothing. A completed registration animates the dialog out and clears isActive_. Cancel only sets
 * IsCancel, and the owner removes the UI through DestroyObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;



public class MenuShopRegisterBirthday {

	private MenuAnimatorObject		object_;
	private MenuPanelObject			panel_;
	private TMP_InputField                              yearsField_;
	private TMP_InputField                              monthField_;
	private bool					isDoCoroutine_;
	private bool					isActive_;
	private bool					isCancel_;

    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Shop/ShopAgeVerification");



	// Constructor
	public MenuShopRegisterBirthday(Transform parent, bool isNeedCancel)
	{
		/**
		* CreateGameObject
		*/
		object_ = new MenuAnimatorObject(parent, cacheObj_.I, "ShopAgeVerification");
		// The dialog animates in as soon as it is built; isActive_ stays true until the server
		// registration completes.
		object_.Animator.In();
		isActive_ = true;
		isCancel_ = false;

		Transform tforDialog = object_.RootObject.transform;
		yearsField_ = tforDialog.Find("ContentSpace/InputSpace/InputYears").GetComponent<TMP_InputField>();
		monthField_ = tforDialog.Find("ContentSpace/InputSpace/InputMonth").GetComponent<TMP_InputField>();
		// These limit the keyboard and length, but text can still be empty, so the values are
		// parsed with TryParse later. The 4-digit limit keeps years within DateTime's range.
		yearsField_.contentType = TMP_InputField.ContentType.IntegerNumber;
		monthField_.contentType = TMP_InputField.ContentType.IntegerNumber;
		yearsField_.characterLimit = 4;
		monthField_.characterLimit = 2;

		// A transparent full-screen panel, sized to the screen at construction, placed as the
		// first child so it sits behind the dialog content.
		panel_ = new MenuPanelObject(tforDialog, "BirthdayPanelobject", 
			 new Vector3(0f, 0f, 0f),
			 new Vector2(Screen.width, Screen.height),
			 new Color(0f,0f,0f,0f));
		panel_.Object.transform.SetAsFirstSibling();

		isDoCoroutine_ = false;

		/**
		* CreateEventTriggers
		*/
		Transform tfbtn = tforDialog.Find("Dialog/FooterSpace/BtnSpace");
		ExButton btnCancel = tfbtn.Find("BtnLayout00/BtnCancel").GetComponent<ExButton>();
		// Hides the whole layout slot, so when isNeedCancel is false there is no way to cancel.
		btnCancel.transform.parent.gameObject.SetActive(isNeedCancel);
		btnCancel.SetButtonSE(ExButton.SEType.Cancel);
		btnCancel.onClick.AddListener(CancelButtonCallback);
		ExButton btnApply = tfbtn.Find("BtnLayout01/BtnApply").GetComponent<ExButton>();
		btnApply.onClick.AddListener(ApplyButtonCallback);
	}



	public bool IsActive
	{
		get{ return isActive_; }
	}

	public bool IsCancel
	{
		get{ return isCancel_; }
	}

	//======================================================================
	//オブジェクト削除
	//======================================================================
	public void DestroyObject()
	{
		if(object_ != null) {
			Object.Destroy(object_.RootObject);
			object_ = null;
		}
		if(panel_ != null) {
			Object.Destroy(panel_.Object);
			panel_ = null;
		}
		// Resets isCancel_ so IsCancel reads false after removal; isActive_ is left as it is.
		isCancel_ = false;
	}



	//======================================================================
	//Button方向コールバック
	//======================================================================
	void ApplyButtonCallback()
	{
		if(isDoCoroutine_) {
			return;
		}
		var comp = object_.RootObject.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc(ButtonCallbackCoroutine));
	}

	IEnumerator ButtonCallbackCoroutine()
	{
		isDoCoroutine_ = true;
		bool isError = false;
		int years = 0, month = 0;
		// Empty or non-numeric fields lead to the same error dialog as an out-of-range age.
		if(!int.TryParse(yearsField_.text, out years)) {
			isError = true;
		}
		if(!int.TryParse(monthField_.text, out month)) {
			isError = true;
		}
		if(!isError) {
			isError = !CheckAge(years, month);
		}
		if(isError) {
			//エラーメッセージ
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, MixedTextMasterData.GetValue("MenuDialogConfirmErrorAge"));
		} else {
			yield return OperateRegisterBirthday(years, month);
		}
		// Cleared after either the error dialog or the request, so the user can try again after a
		// failed registration.
		isDoCoroutine_ = false;
		yield return null;
	}

	void CancelButtonCallback()
	{
		if(isDoCoroutine_) {
			return;
		}
		// After a completed registration, Cancel has no effect.
		if(!isActive_) {
			return;
		}
		isCancel_ = true;
	}

	IEnumerator OperateRegisterBirthday(int years, int month)
	{
		var webOp = new MenuWebUtility<Web.RequestShopRegisterBirthday, Web.ResponseShopRegisterBirthday>();
		var request = new Web.RequestShopRegisterBirthday() {
			year = years, month = month
		};
		yield return webOp.ExecuteCoroutine(request);
		// Only a Complete result closes the dialog; any other result leaves it open for another
		// try.
		if(webOp.Result == MenuWebUtility<Web.RequestShopRegisterBirthday, Web.ResponseShopRegisterBirthday>.ResultId.Complete) {
			object_.Animator.Out();
			isActive_ = false;
		}
		yield return null;
	}

	/// <summary>
	/// Accepts year &gt; 0 and month 1–12 whose first day is strictly before the first of the
	/// current month and strictly after the same date 150 years earlier. With the current month
	/// June 2024: 2024/6 is rejected, 2024/5 is accepted, 1874/6 is rejected and 1874/7 is
	/// accepted.
	/// </summary>
	bool CheckAge(int years, int month)
	{
		if(years <= 0) {
			return false;
		}
		if(month <= 0 || month > 12) {
			return false;
		}
		var now = System.DateTime.Now;
		// The day is fixed to 1, so only year and month are compared.
		var tar = new System.DateTime(years, month, 1);
		var now2 = new System.DateTime(now.Year, now.Month, 1);
		var old = now2.AddYears(-150);
		if(now2.CompareTo(tar) <= 0) {//誕生日は本日を超えることはできない
			return false;
		}
		if(old.CompareTo(tar) >= 0) {//150年前よりも前には生まれ得ない
			return false;
		}
		return true;
	}
}
