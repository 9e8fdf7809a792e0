/*
 * Abstract base for an event menu page. A subclass calls Initialize to build the page's animated
 * UI object and its milestone header. The back action given to the constructor is registered with
 * MenuManager each time the page is shown. SetActive moves both animators in or out together, and
 * FadeIn/FadeOut wrap it in coroutines that finish once layer 0 of the page animator reports the
 * "Show" or "Hide" state. The two static helpers fill in or toggle date and time items found by
 * child name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// イベントページ ベースクラス
/// </summary>
public abstract class MenuEventBase
{
	// --------------------------------
	// 公開変数
	// --------------------------------

	/// <summary>UIアニメーションオブジェクト</summary>
	public MenuAnimatorObject AnimatorObject { get { return object_; } }

	/// <summary>マイルストーン </summary>
	public MenuMilestone Milestone { get { return milestone_; } }


	// --------------------------------
	// メンバ関数
	// --------------------------------

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="action">戻るボタンを押した時にやって欲しいイベント</param>
	public MenuEventBase(Action action) 
	{
		// The action is only stored here; it reaches MenuManager when SetActive(true) runs, so a
		// page that is never shown never registers it.
		backAction_ = action;
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	/// <param name="parent">親情報</param>
	/// <param name="origin">生成元オブジェクト</param>
	/// <param name="name">オブジェクトの名前</param>
	protected void Initialize(Transform parent, GameObject origin, string name) 
	{
		// ページのオブジェクトを生成
		object_ = new MenuAnimatorObject(parent, origin, name);

		// マイルストーン生成（スプリットして管理する）
		milestone_ = new MenuMilestone(parent, name + "Milestone");
	}
	/// <summary>
	/// アクティブ制御
	/// </summary>
	/// <param name="isActive">アクティブ有無</param>
	public void SetActive(bool isActive)
	{
		if (isActive)
		{
			// Registration happens on every show, and the hide branch below makes no matching call
			// to MenuManager.
			MenuManager.RegisterBackButtonAction(backAction_);
			// object_ and milestone_ are null until Initialize runs, so a subclass must call
			// Initialize in its constructor before anything calls SetActive.
			object_.Animator.In();
			milestone_.In();
		}
		else
		{
			object_.Animator.Out();
			milestone_.Out();
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public virtual IEnumerator FadeIn()
	{
		SetActive(true);
		// WaitWhile on the negated check waits until layer 0 of the animator is in the "Show"
		// state; if that state is never reached, this coroutine never finishes.
		yield return new WaitWhile(() => !object_.Animator.IsName(0, "Show"));
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public virtual IEnumerator FadeOut()
	{
		SetActive(false);
		yield return new WaitWhile(() => !object_.Animator.IsName(0, "Hide"));
	}

	/// <summary>
	/// 日時情報を入力する
	/// </summary>
	/// <param name="dateRoot">日付オブジェクトの親</param>
	/// <param name="timeRoot">時間オブジェクトの親</param>
	/// <param name="date">日付</param>
	public static void SetupDatetime(Transform dateRoot, Transform timeRoot, DateTime date)
	{
		// Month and Day are looked up under dateRoot, and Hour and Min under timeRoot; if a child
		// is missing, Find returns null and the GetComponent call throws.
		TextMeshProUGUI dateText = dateRoot.Find("Month").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI timeText = dateRoot.Find("Day").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI hourText = timeRoot.Find("Hour").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI minText = timeRoot.Find("Min").GetComponent<TextMeshProUGUI>();

		// The "d2" format pads to two digits, so March 5 at 09:07 shows as "03", "05", "09" and
		// "07".
		dateText.text = string.Format("{0:d2}", date.Month);
		timeText.text = string.Format("{0:d2}", date.Day);
		hourText.text = string.Format("{0:d2}", date.Hour);
		minText.text = string.Format("{0:d2}", date.Minute);
	}

	/// <summary>
	/// 日付情報を表示切り替えを行う
	/// </summary>
	/// <param name="root">親Transform</param>
	/// <param name="isView">日付情報を表示するか否か</param>
	public static void SetViewDatetime(Transform root, bool isView) 
	{
		Transform obj = null;
		string[] texts = { "Holding", "StartDate", "StartTime", "~", "EndDate", "EndTime" };
		foreach (string text in texts)
		{
			// Names missing under the root are skipped, so the same name list works for layouts
			// that contain only some of these items.
			obj = root.Find(text);
			if (obj != null)
			{
				obj.gameObject.SetActive(isView);
			}
		}
	}

	// --------------------------------
	// メンバ変数
	// --------------------------------

	/// <summary>
	/// UI用オブジェクト
	/// </summary>
	MenuAnimatorObject object_;

	/// <summary>
	/// マイルストーン
	/// </summary>
	MenuMilestone milestone_;

	/// <summary>割り込まれた処理</summary>
	System.Action backAction_;
}
