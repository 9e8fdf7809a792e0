/*
 * Builds the reward confirmation window from a cached prefab and puts it at the end of its
 * siblings. Setup fills its single reward item from today's entry, selected by DayNum2Index, and
 * writes CurrentDayNum into the header counter. Setup reads the shared user data, so the login
 * bonus data must be loaded before it runs.
 */
using UnityEngine;

using TMPro;

using starling;
/// <summary>
/// 確認制御
/// </summary>
public class MenuLoginConfirm
{
	/* 外部定義 */
	private CachedGameObject cachedObject_ = new CachedGameObject("UI/LoginBonus/DialogLoginBonusItem");
	/* プロパティ */
	public GameObject RootObject { get { return object_.RootObject; } }
	public MenuInOutAnimator Animator { get { return object_.Animator; } }
	
	/* メンバ変数 */
	private MenuAnimatorObject object_ = null;
	private MenuLoginItemConfirm loginItem_ = null;
	
	
	/* 関数 */
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='parent'>
	/// 親ルートトランスフォーム
	/// </param>
	public MenuLoginConfirm(Transform parent)
	{
		//生成
		object_ = new MenuAnimatorObject(parent,cachedObject_.I,"DialogLoginBonusItem");
		Transform transform = object_.RootObject.transform;
		transform.SetAsLastSibling();
		loginItem_ = new MenuLoginItemConfirm(transform);
	}
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	public void Setup()
	{
		LoginBonusData loginData        = Singleton<LoadUserData>.Instance.Data.LoginBonus;
		// A DayNum2Index outside the item list throws ArgumentOutOfRangeException.
		LoginBonusItemData bonusData    = loginData.LoginBonusItemList[loginData.DayNum2Index];
		
		loginItem_.Setup(bonusData.Reward);
		
		Transform child	  = object_.RootObject.transform.Find("HeaderSpace/TitleName/TextSpace/Counts");
		TextMeshProUGUI counts     = child.GetComponent<TextMeshProUGUI>();
		counts.text	  = loginData.CurrentDayNum.ToString();
	}
}
