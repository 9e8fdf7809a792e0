/*
 * Builds the calendar panel from a cached prefab, with one day cell per child of
 * LoginBonus/Layout. Cells past the day count are hidden, cells before today's index are moved to
 * their After state, and today's cell is kept for the highlight and stamp. Setup later fills each
 * shown cell, in order, from the login bonus item list. That list must therefore hold at least as
 * many entries as there are shown cells.
 */
using System.Collections.Generic;

using UnityEngine;
using starling;
/// <summary>
/// カレンダー制御
/// </summary>
public class MenuLoginCalender {
	/* 外部定義 */
	private CachedGameObject cachedObject_ = new CachedGameObject("UI/LoginBonus/DialogLoginCalendar");
	/* プロパティ */
	public GameObject RootObject { get { return object_.RootObject; } }
	public MenuInOutAnimator Animator { get { return object_.Animator; } }
	
	/* メンバ変数 */
	private MenuAnimatorObject object_ 				= null;
	private List<MenuLoginItemCalender>	items_ 		= null;
	private MenuLoginItemCalender todays_ 			= null;
	
	/* 関数 */
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='parent'>
	/// 親ルートトランスフォーム
	/// </param>
	/// <param name='days'>
	/// 日数
	/// </param>
	/// <param name='index'>
	/// インデックス
	/// </param>
	public MenuLoginCalender(Transform parent, int days, int index)
	{
		//生成
		object_		 = new MenuAnimatorObject(parent, cachedObject_.I, "DialogLoginCalendar");
		object_.RootObject.transform.SetAsLastSibling();
		items_		 = new List<MenuLoginItemCalender>();
		todays_		 = null;
		
		//パーツ生成
		Transform layout = object_.RootObject.transform.Find("LoginBonus/Layout");

		// For example, with days 7, index 2 and 10 children: children 0 and 1 play After, child 2
		// becomes today, children 3 to 6 stay in their default state, and children 7 to 9 are
		// hidden. If index is at or past days, todays_ stays null.
		for (int i=0; i<layout.childCount; i++) {
			Transform child = layout.GetChild(i);
			//対応日数よりおおきければワークを非表示
			if (days <= i) {
				child.gameObject.SetActive(false);
				continue;
			}
			MenuLoginItemCalender item = new MenuLoginItemCalender(child.GetChild(0));
			if (i < index) {
				item.Play(MenuLoginItemCalender.AnimatorId.After);
			} else
			if (i == index) {
				todays_ = item;
			}
			items_.Add(item);
			child.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	public void Setup()
	{
		LoginBonusData loginData = Singleton<LoadUserData>.Instance.Data.LoginBonus;
		for (int i=0; i<items_.Count; i++) {
			// items_[i] pairs with list entry i. A list shorter than items_ throws
			// ArgumentOutOfRangeException.
			LoginBonusItemData bonusData = loginData.LoginBonusItemList[i];
			MenuLoginItemCalender item = items_[i];
			
			item.Setup(bonusData.DayNum, bonusData.Reward);
		}
	}

	public void StartFlash()
	{
		// With no today cell, StartFlash and StartStamp do nothing and IsStamped reports true, so
		// the dialog sequence still completes.
		if(null == todays_)
		{
			return;
		}
		todays_.Play(MenuLoginItemCalender.AnimatorId.HighLight);
	}
	public void StartStamp()
	{
		if(null == todays_)
		{
			return;
		}
		todays_.Play(MenuLoginItemCalender.AnimatorId.Change);
	}
	public bool IsStamped()
	{
		if(null == todays_)
		{
			return(true);
		}
		return(todays_.IsPlayAfter());
	}
}
