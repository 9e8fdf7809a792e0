/*
 * Builds an accordion-style section under a RectTransform parent: a cloned title whose button
 * opens or closes a list of item objects, with the parent's height kept in step with what is
 * visible. Clicking the title flips IsActive and starts BellowsMove through RunStream, which shows
 * or hides one item per step, waits bellowWait_ seconds between steps and recomputes the height
 * each time. isMoving_ blocks further clicks while the animation runs and also drives the
 * coroutine loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 必要に応じて蛇腹型UIを表示する
/// タイトル + アイテム
/// </summary>
public class MenuBellowsControl : RunningStream
{
	/// <summary>
	/// 蛇腹待機時間を取得
	/// </summary>
	private float bellowWait_;

	/// <summary>
	/// 稼働中フラグ
	/// </summary>
	private bool isMoving_;

	/// <summary>
	/// 蛇腹のサイズ
	/// </summary>
	private Vector2 sizeDelte_;

	/// <summary>
	/// 親取得用
	/// </summary>
	private RectTransform parent_;

	/// <summary>
	/// (Title)の大きさを取得
	/// </summary>
	private Vector2 titleWidHei_;

	/// <summary>
	/// アクティブフラグ取得
	/// </summary>
	public bool IsActive { get; private set; }

	/// <summary>
	/// タイトル取得
	/// </summary>
	public GameObject Title { get; private set; }

	/// <summary>
	/// アイテム一覧取得
	/// </summary>
	public List<GameObject> Item { get; private set; }

	/// <summary>
	/// タイトルのボタン
	/// </summary>
	public Button ButtonComponent { get; private set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuBellowsControl(RectTransform parent, GameObject title, float wait, bool isActive)
	{
		isMoving_ = false;
		bellowWait_ = wait;
		parent_ = parent;

		IsActive = isActive;

		// The size is read from the source object before cloning, and only its height is used
		// later.
		var rect = title.transform as RectTransform;
		titleWidHei_ = new Vector2(rect.rect.width, rect.rect.height);
		Title = MenuInstantiateObject.Instantiate(parent_, title, "Title");
		Title.SetActive(true);
		Item = new List<GameObject>();
		var btn = Title.GetComponentInChildren<Button>();
		btn.onClick.AddListener(() => TitleClickCallback());

		sizeDelte_ = new Vector2(0.0f, 0.0f);
		// sizeDelte_ is zeroed first, so the first subtraction leaves the parent unchanged and
		// only the title height is added.
		SetupLayoutHeight();
	}

	/// <summary>
	/// アイテムを登録
	/// </summary>
	public void AddItem(GameObject item, UnityEngine.Events.UnityAction callback)
	{
		// New items take the current open state, so items added to a closed section stay hidden
		// and add no height.
		item.SetActive(IsActive);
		Item.Add(item);

		// ボタン登録
		var btn = item.transform.GetChild(0).GetComponent<Button>();
		btn.onClick.AddListener(callback);
	}

	/// <summary>
	/// 蛇腹配置情報を更新
	/// </summary>
	public void SetupLayoutHeight()
	{
		float height = 0.0f;

		// Removes this section's previous contribution before adding the new one. For example, a
		// title of 40 plus two visible 30-high items gives 100, and that 100 is subtracted on the
		// next call.
		parent_.sizeDelta -= sizeDelte_;

		height += titleWidHei_.y;
		foreach (var item in Item)
		{
			if (item.activeSelf == false) { continue; }
			var rect = item.transform as RectTransform;
			height += rect.rect.height;
		}

		sizeDelte_ = new Vector2(0.0f, height);
		parent_.sizeDelta += sizeDelte_;
	}

	/// <summary>
	/// 蛇腹開閉時のコールバック
	/// </summary>
	private void TitleClickCallback()
	{
		if (isMoving_) { return; }

		isMoving_ = true;

		IsActive = !IsActive;

		AudioManager.PlaySe("SOk", -1);
		RunStream(BellowsMove);
	}

	/// <summary>
	/// 蛇腹開閉移動
	/// </summary>
	private IEnumerator BellowsMove()
	{
		var objs = new List<GameObject>(Item);
		// When closing, items hide from last to first; when opening, they appear from first to
		// last.
		if (IsActive == false) { objs.Reverse(); }

		while (isMoving_)
		{
			// Each pass changes at most one item. The last pass finds nothing to change, clears
			// isMoving_ and still waits once more before the loop ends and clicks work again.
			isMoving_ = false;
			foreach (var obj in objs)
			{
				if (obj.activeSelf == IsActive) { continue; }
				obj.SetActive(IsActive);
				isMoving_ = true;
				break;
			}

			SetupLayoutHeight();
			yield return new WaitForSeconds(bellowWait_);
		}
	}
}
