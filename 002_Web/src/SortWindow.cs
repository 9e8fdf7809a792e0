using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ソート画面クラス
/// </summary>
public class SortWindow : ButtonsDialog {
	/// <summary>モードID</summary>
	public enum MODE_ID {
		/// <summary>
		/// The values follow the order of the two menus; only the one that matches modeId_ is
		/// active.
		/// </summary>
		MODE_FILTER = 0,
		MODE_SORT	,
	};

	/// <summary>モードID</summary>
	private MODE_ID modeId_ = MODE_ID.MODE_FILTER;

	/// <summary>ソート情報</summary>
	private SortInfo sortInfo_ = null;

	/// <summary>フィルターメニュー</summary>
	private GameObject filterItems_ = null;
	
	/// <summary>ソートメニュー</summary>
	private GameObject sortItems_ = null;

	/// <summary>
	/// Added at runtime, so every SortWindow owns its own SortInfo.
	/// </summary>
	private void Awake() {
		// ソート情報を生成する。
		sortInfo_ = gameObject.AddComponent<SortInfo>();

		// 各メニューの段落を取得する。
		filterItems_ = GameObject.Find("FilterItems");
		// GameObject.Find searches the whole scene and finds only active objects, so both menus
		// must be active and have unique names when Awake runs; otherwise SetModeId throws.
		sortItems_ = GameObject.Find("SortItems");

		//　初期メニューはソート
		SetSortMode();

		// ソート情報の初期化
		SortType = SortInfo.SORT_TYPE.NONE;
		// ソートするかの初期化
		Done = false;
    }

	/// <summary>終了しているか</summary>
	public bool Done { get; set; }

	/// <summary>
	/// メニューモードを設定する。
	/// </summary>
	/// <param name="modeId">設定したいモードID</param>
    public void SetModeId(MODE_ID modeId)
	{
		// Exactly one menu is shown at a time.
		modeId_ = modeId;
		
		// 該当するモードのメニューのみ表示
		filterItems_.SetActive(modeId_ == MODE_ID.MODE_FILTER);
		sortItems_.SetActive(modeId_ == MODE_ID.MODE_SORT);
	}

	/// <summary>ソートの種類</summary>
	public SortInfo.SORT_TYPE SortType {
		get { return sortInfo_.Sort; }
		set { sortInfo_.Sort = value; }
	}

	/// <summary>フィルターメニューに変更する。</summary>
	public void SetFilterMode() {
		SetModeId(MODE_ID.MODE_FILTER);
    }

	/// <summary>ソートメニューに変更する。</summary>
	public void SetSortMode() {
		SetModeId(MODE_ID.MODE_SORT);
	}

	/// <summary>IDでソートする。</summary>
	public void SetSortById() {
		SortType = SortInfo.SORT_TYPE.ID;
	}

	/// <summary>属性でソートする。</summary>
	public void SetSortByElement() {
		SortType = SortInfo.SORT_TYPE.ELEMENT;
	}

	/// <summary>レアリティでソートする。</summary>
	public void SetSortByRarity()
	{
		SortType = SortInfo.SORT_TYPE.RARITY;
	}

	/// <summary>レベルでソートする。</summary>
	public void SetSortByLevel() {
		SortType = SortInfo.SORT_TYPE.LEVEL;
	}

	/// <summary>限界突破数でソートする。</summary>
	public void SetSortByRank()
	{
		SortType = SortInfo.SORT_TYPE.RANK;
	}

	/// <summary>強さでソートする。</summary>
	public void SetSortByStrength() {
		SortType = SortInfo.SORT_TYPE.STRENGTH;
	}

	public void SetSortByHp() {
		SortType = SortInfo.SORT_TYPE.HP;
	}

	public void SetSortByRace() {
		SortType = SortInfo.SORT_TYPE.RACE;

	}

	public void SetSortByNew() {
		SortType = SortInfo.SORT_TYPE.NEW;
	}

	/// <summary>フィルター、ソートをリセットする。</summary>
	public void Reset() {
	}

	/// <summary>実行する。</summary>
	public void Run() {
		// Run only closes the window; callers read SortType to apply the sort.
		Close();
	}

	/// <summary>開く</summary>
	public override void Open() {
		// Done is false while the window is open. Close sets it before the base close runs, so
		// anything polling Done sees the window as finished once it closes.
		base.Open();
		Done = false;
	}

	/// <summary>閉じる</summary>
	public override void Close() {
		Done = true;
		base.Close();
	}
}
