/*
 * Holds at most one detail screen under a fixed parent. Each Create call destroys the previous
 * root, builds a new root placed last among its siblings, and adds either a MenuYaorozuDetail or a
 * MenuAssistCharacterDetail to it.
 */
using UnityEngine;

/// <summary>
/// 前衛キャラ詳細オブジェクト
/// </summary>
public class MenuYaorozuDetailObject
{
	/// <summary>詳細画面の親Transform</summary>
	private Transform parent_;
	/// <summary>詳細画面のルート</summary>
	private GameObject root_;
	/// <summary>詳細画面の前衛</summary>
	private MenuYaorozuDetail yaorozuDetail_ = null;
	/// <summary>詳細画面の助っ人</summary>
	private MenuAssistCharacterDetail assistDetail_ = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuYaorozuDetailObject(Transform parent)
	{
		parent_ = parent;
		root_ = null;
		yaorozuDetail_ = null;
		assistDetail_ = null;
	}

	/// <summary>
	/// 作成：前衛
	/// </summary>
	public MenuYaorozuDetail CreateYaorozu()
	{
		// Any component returned earlier belongs to the destroyed root and must not be reused.
		Destroy();

		root_ = new GameObject("YaorozuDetailRoot");
		root_.transform.SetParent(parent_);
		root_.transform.localPosition = new Vector3(0, 0, 0);
		root_.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// The last sibling is drawn above earlier siblings in Unity UI.
		root_.transform.SetAsLastSibling();
		yaorozuDetail_ = root_.AddComponent<MenuYaorozuDetail>();

		return yaorozuDetail_;
	}

	/// <summary>
	/// 作成：助っ人
	/// </summary>
	public MenuAssistCharacterDetail CreateAssist()
	{
		Destroy();

		root_ = new GameObject("AssistDetailRoot");
		root_.transform.SetParent(parent_);
		root_.transform.localPosition = new Vector3(0, 0, 0);
		root_.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		root_.transform.SetAsLastSibling();
		assistDetail_ = root_.AddComponent<MenuAssistCharacterDetail>();

		return assistDetail_;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void Destroy()
	{
		if (root_ != null)
		{
			yaorozuDetail_ = null;
			assistDetail_ = null;
			// Unity destroys the object at the end of the frame, so the old root can exist briefly
			// alongside the new one.
			Object.Destroy(root_);
			root_ = null;
		}
	}
}
