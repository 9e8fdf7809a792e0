/*
 * MenuLoginItem wraps a reward icon placed at a given child path, plus a CountGroup child. Its
 * Setup shows the reward and its quantity, and hides the counter for Yaorozu and Equip rewards.
 * The calendar subclass adds a day label, a stamp Animator on its root, and a highlight instance
 * sized to the icon frame. Its Play maps each AnimatorId to a trigger. The confirm subclass also
 * writes the reward's name.
 */
using UnityEngine;

using TMPro;
/// <summary>
/// ログインアイテム制御
/// </summary>
public abstract class MenuLoginItem {
	/* プロパティ */
	public ItemData Data { get { return item_.Data; } }

	/* メンバ変数 */
	private Transform countGrp_	= null;
	private MenuGiftItem item_	= null;
	
	protected Transform root_ 		= null;
	protected Transform posIcon_	= null;

	/* 関数 */
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='root'>
	/// 親ルートトランスフォーム
	/// </param>
	/// <param name='posIcon'>
	/// アイコン配置ルートパス
	/// </param>
	public MenuLoginItem(Transform root, string posIcon)
	{
		root_			= root;
		posIcon_		= root_.Find(posIcon);
		countGrp_		= root_.Find("CountGroup");
		//アイコン生成
		item_ 		= new MenuGiftItem(posIcon_);
	}
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	public virtual void Setup(Web.ItemInfo webItem)
	{
		MenuGiftItem.ItemInfo itemInfo = new MenuGiftItem.ItemInfo(webItem);
		item_.Setup(itemInfo);
		// The quantity text is written only when the gift item uses a count.
		if(true == item_.IsUseCount) {
			TextMeshProUGUI counts	= countGrp_.Find("Counts").GetComponent<TextMeshProUGUI>();
			if(null != counts) {
				counts.text = item_.Info.Num.ToString();
			}
		}
		
		// Visibility depends only on the item type. A type outside the switch keeps the group
		// shown even when IsUseCount was false and no text was written.
		switch(webItem.ItemType) {
		case ItemType.Yaorozu:
			//武将はカウンター表示なし
			countGrp_.gameObject.SetActive(false);
			break;
		case ItemType.Equip:
			//装備もカウンタ表示なし
			countGrp_.gameObject.SetActive(false);
			break;
		default:
			countGrp_.gameObject.SetActive(true);
			break;
		}
	}
}
/// <summary>
/// カレンダー用アイテムオブジェクト
/// </summary>
public class MenuLoginItemCalender : MenuLoginItem {
	
	/* 外部定義 */
	public enum AnimatorId {
		/// <summary>
		/// Before is the zero value. Play's default branch handles it and any value outside the
		/// enum.
		/// </summary>
		Before = 0,
		Change,
		HighLight,
		After
	}
	
	/* メンバ変数 */
	private Animator highLight_		 = null;
	private Animator stamp_			 = null;
	private TextMeshProUGUI days_	 = null;
	
	/* アセット */
	private starling.CachedGameObject highLightPrefab = new starling.CachedGameObject("UI/_Common/Icon/IconHighlight");

	/* 関数 */
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='root'>
	/// 親ルートトランスフォーム
	/// </param>
	public MenuLoginItemCalender(Transform root) : base(root, "IconGroup/PosItemIcon")
	{
		//パーツ取得
		days_				= root_.Find("DateGroup/TextGroup/Date").GetComponent<TextMeshProUGUI>();
		//演出用
		stamp_ 				= root_.GetComponent<Animator>();
	}
	
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	public void Setup(int days, Web.ItemInfo webItem)
	{
		base.Setup(webItem);
		if(null != days_) {
			days_.text 		 = days.ToString();
		}

		//アイコン背景(FrameSize参照)
		RectTransform win   = root_.Find("IconGroup/Frame") as RectTransform;
		RectTransform posWin = posIcon_ as RectTransform;
		// Each call creates a new highlight object under the icon position, sized to the frame's
		// sizeDelta. highLight_ points to the newest one.
		MenuInstantiateObject inst = new MenuInstantiateObject(posWin, highLightPrefab.I, "HighLight", win.sizeDelta);
		GameObject winObject = inst.GetObject();
		highLight_    = winObject.GetComponent<Animator>();
		
	}
	/// <summary>
	/// HighLight needs Setup to have run first, because highLight_ is assigned only there. The
	/// other ids use the root Animator fetched in the constructor.
	/// </summary>
	public void Play(AnimatorId id)
	{
		switch(id)
		{
		case AnimatorId.Change:
			stamp_.SetTrigger("Change");
			break;
		case AnimatorId.After:
			stamp_.SetTrigger("After");
			break;
		case AnimatorId.HighLight:
			highLight_.SetTrigger("In");
			break;
		default:
			stamp_.SetTrigger("Before");
			break;
		}
	}
	public bool IsPlayAfter()
	{
		AnimatorStateInfo stateInfo = stamp_.GetCurrentAnimatorStateInfo(0);
		// True only once the After state has run past one full pass. For example, normalizedTime
		// 1.02 gives true and 0.98 gives false.
		return(true == stateInfo.IsName("After") && 1.0f < stateInfo.normalizedTime);
	}
}

/// <summary>
/// 確認用アイテムオブジェクト
/// </summary>
public class MenuLoginItemConfirm : MenuLoginItem {
	/* メンバ変数 */
	private TextMeshProUGUI contents_ = null;
	
	/* 関数 */
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='root'>
	/// 親ルートトランスフォーム
	/// </param>
	public MenuLoginItemConfirm(Transform root) : base(root, "ItemIcon/PosItemIcon")
	{
		//パーツ取得
		contents_ = root_.Find("GetItemContents/Contents").GetComponent<TextMeshProUGUI>();
	}
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	public override void Setup(Web.ItemInfo webItem)
	{
		base.Setup(webItem);
		if (null != contents_) {
			// Data comes from the gift item that base.Setup just filled.
			contents_.text = Data.Name;
		}
	}
}
