/*
 * Keeps an ordered selection of up to ten candidates, each paired with a numbered badge object
 * that is created up front from a cached prefab and parked under root_. Add appends a candidate
 * and moves its badge under the given parent. Remove clears a slot, sends its badge back to root_,
 * shifts later slots down and reuses the freed Bundle at the end. Both only set isRefreshNumber_,
 * and badge texts are rewritten on the next Update, so callers must call Update for the numbers to
 * change.
 */
using System;
using UnityEngine;
using TMPro;

/// <summary>
/// 処分候補割り当て用
/// </summary>
public class MenuDisposalCandidate<T>
{
	/// <summary>
	/// 1つのまとめ
	/// </summary>
	private class Bundle
	{
		/// <summary>
		/// キャンディデータ取得
		/// </summary>
		public T candidate_;

		/// <summary>
		/// 番号割り当て用UIデータ取得
		/// </summary>
		public MenuInstantiateObject number_;
	}

	/// <summary>
	/// データ所持
	/// </summary>
	private Bundle[] bundles_;

	/// <summary>
	/// 一番上の親ノードを取得
	/// </summary>
	private Transform root_;

	/// <summary>
	/// 番号表示情報の更新を行うかのフラグ
	/// </summary>
	private bool isRefreshNumber_;

	/// <summary>
	/// 総数取得
	/// </summary>
	public int Count { get; private set; }

	/// <summary>
	/// 値を取得
	/// </summary>
	public T this[int index] { get { return bundles_[index].candidate_; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuDisposalCandidate(Transform root, Vector2 size)
	{
		root_ = root;
		// Fixed capacity of ten; Add checks the same literal.
		bundles_ = new Bundle[10];
		var objBadge = new starling.CachedGameObject("UI/ListBox/Mark/NumberBadge");
		for (int i = 0; i < bundles_.Length; i++)
		{
			var bundle = new Bundle();
			bundle.candidate_ = default(T);
			bundle.number_ = new MenuInstantiateObject(root_, objBadge.I, "NumberBadge" + i.ToString(), size);
			bundle.number_.IsActive = false;
			bundles_[i] = bundle;
		}
		isRefreshNumber_ = false;
		Count = 0;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		if (isRefreshNumber_)
		{
			for (int i = 0; i < bundles_.Length; i++)
			{
				var number = bundles_[i].number_;
				if (number.IsActive == false) { continue; }

				var txt = number.GetObject().transform.Find("Layout/Text").GetComponent<TextMeshProUGUI>();
				// Badges show 1-based positions, so the candidate at index 2 shows 3.
				txt.text = (i + 1).ToString();
			}
			isRefreshNumber_ = false;
		}
	}

	/// <summary>
	/// 中身をクリア
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < bundles_.Length; i++)
		{
			var bundle = bundles_[i];
			bundle.candidate_ = default(T);
			bundle.number_.Parent = root_;
			bundle.number_.IsActive = false;
		}
		isRefreshNumber_ = false;
		Count = 0;
	}

	/// <summary>
	/// コンフィグ追加
	/// </summary>
	public void Add(Transform parent, T info)
	{
		// An eleventh Add is ignored without any signal.
		if (Count >= 10) { return; }

		var bundle = bundles_[Count++];
		bundle.candidate_ = info;
		bundle.number_.Parent = parent;
		bundle.number_.IsActive = true;
		isRefreshNumber_ = true;
	}

	/// <summary>
	/// コンフィグ削除
	/// </summary>
	public void Remove(T info)
	{
		var index = FindIndex(info);
		if (index < 0) { return; }
		Remove(index);
	}

	/// <summary>
	/// コンフィグ削除
	/// </summary>
	public void Remove(int index)
	{
		var bundle = bundles_[index];
		bundle.candidate_ = default(T);
		bundle.number_.Parent = root_;
		bundle.number_.IsActive = false;

		// For example, with three candidates, removing index 0 moves slots 1 and 2 down to 0 and
		// 1, and the cleared Bundle goes to index 9. Active slots therefore stay packed at the
		// front.
		for (int i = index + 1; i < bundles_.Length; i++)
		{
			bundles_[i - 1] = bundles_[i];
		}
		bundles_[bundles_.Length - 1] = bundle;

		isRefreshNumber_ = true;
		Count--;
	}

	/// <summary>
	/// 指定位置を取得
	/// </summary>
	public int FindIndex(T info)
	{
		// Scans all ten slots and matches by reference identity, so an equal but separate instance
		// is not found.
		for (int i = 0; i < bundles_.Length; i++)
		{
			if (bundles_[i] == null) { continue; }

			if (object.ReferenceEquals(bundles_[i].candidate_, info))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 指定位置を取得
	/// </summary>
	public int FindIndex(T info, Func<T, T, bool> compare)
	{
		// Unlike the reference overload, this one scans only the first Count slots and uses the
		// caller's comparison.
		for (int i = 0; i < Count; i++)
		{
			if (bundles_[i] == null) { continue; }

			if (compare(bundles_[i].candidate_, info))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// コンフィグの追加 or 削除
	/// </summary>
	public void AddOrRemove(Transform parent, T info)
	{
		// Acts as a toggle: a candidate not yet present is appended, and one already present is
		// removed.
		var index = FindIndex(info);
		if (index < 0)
		{
			Add(parent, info);
			return;
		}
		Remove(index);
	}
}
