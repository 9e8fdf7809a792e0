/*
 * Creates a MenuMilestone named after root with "Milestone" appended, adds one button from the
 * cached prefab bound to action, and optionally finds the filter and sort current-setting labels
 * under btnRoot. Initialize must run before SetActive or SetSortFilter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/*********************************************************
	
	@class	ソートフィルタマイルストーンクラス
	@note	

 *********************************************************/
public class MenuSortFilterMilestone
{
    //! マイルストーンオブジェクト
    private MenuMilestone milestone_;

    //! フィルター、分類現在設定テキスト
    private TextMeshProUGUI filter_;
    private TextMeshProUGUI sort_;

    //! 定数
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/_Common/Btn/BtnSortGroup");

    //! マイルストーンへのアクセス
    public MenuMilestone Milestone { get { return milestone_; } }

    //! タイトルへのアクセス
    public TextMeshProUGUI Title { get { return milestone_.Title; } }

    //! 初期化
    public void Initialize(Transform root, Transform btnRoot, UnityAction action)
    {
        // パンくずリスト作成
        milestone_ = new MenuMilestone(root, root.name + "Milestone");

        // ボタン追加
        milestone_.AddButton(cacheObj_.I, action);

        // Without btnRoot the labels stay unset, so SetSortFilter is only usable after an
        // Initialize that received one.
        if (btnRoot == null)
        {
            return;
        }

        // 現在設定テキスト
        filter_ = btnRoot.Find("Filter/TextSpace/TextSrotCurrent").GetComponent<TextMeshProUGUI>();
        sort_ = btnRoot.Find("Sort/TextSpace/TextSrotCurrent").GetComponent<TextMeshProUGUI>();
    }

    //! アクティブ設定
    public void SetActive(bool isActive)
    {
        milestone_.SetActive(isActive);
    }

    //! テキスト設定
    public void SetSortFilter(string sortText, string filterText)
    {
        // Arguments arrive sort first and filter second, and each goes to its own label.
        filter_.text = filterText;
        sort_.text = sortText;
    }
}
