/*
 * Keeps a list of icon objects spawned under caller-chosen parents, each paired with its drop item
 * data and an optional callback. ShowItemChangeDialog walks that list in registration order. For
 * each entry with a callback, it fills and opens the shared item window, waits for the change to
 * finish, passes the post-change data to the callback, and waits until the window reports it has
 * finished. DestroyObject, which Initialize also runs, destroys every spawned icon and empties the
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using starling;
using TMPro;
using UnityEngine;

/// <summary>
/// アイテム表示演出を楽に実装するためのクラス
/// </summary>
public class ResultGetCharaChangeItem {
	/// <summary>持たせたい情報</summary>
	private class Impl {
		public GameObject object_;
		/// <summary>
		/// Null for grow-limit icons, so ShowItemChangeDialog skips those entries.
		/// </summary>
		public System.Action<MapActionGetCharaChangeItem.ChangeItemData> action_;
		public DropItemData itemData_;
	}
	
	/// <summary>
	/// Stays null until the ItemWindow getter first finds the window among DontDestroyObjects'
	/// children, and is reused after that.
	/// </summary>
	private MapActionGetItemWindow itemWindow_;
	private List<Impl> impls_;

	private CachedGameObject cacheLv_ = new CachedGameObject("UI/_Common/Icon/CharaCombineLvLogo");
	private CachedGameObject cacheItem_ = new CachedGameObject("UI/_Common/Icon/CharaCombineItemLogo");

	/// <summary>
	/// 初期化
	/// </summary>
	public ResultGetCharaChangeItem() {
		itemWindow_ = null;
		impls_ = new List<Impl>();
	}

	/// <summary>
	/// アイテム表示用ウィンドウ
	/// </summary>
	private MapActionGetItemWindow ItemWindow { get
	{ 
		// 初回に探索処理をして取得。
		return itemWindow_ ?? (
			itemWindow_ = SingletonBehaviour<DontDestroyObjects>.Instance.N(i => 
				i.transform.GetComponentInChildren<MapActionGetItemWindow>()
		));} }

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize() {
		DestroyObject();
	}

	/// <summary>
	/// グロー制限を上げるアイコンの設定
	/// </summary>
	/// <param name="parent">オブジェクトの生成先</param>
	/// <param name="itemData">アイテムの情報</param>
	public GameObject SetGrowLimit(Transform parent, DropItemData itemData) {
		Impl impl = new Impl();
		impl.object_ = UnityEngine.Object.Instantiate(cacheLv_.I, parent, false);
		impl.object_.name = "CharaCombineLvLogo";
		impl.itemData_ = itemData;
		// With no callback, this entry never opens the item window and is only destroyed later.
		impl.action_ = null;
		impls_.Add(impl);
		return impl.object_;
	}

	/// <summary>アイテム変換アイコンの設定処理</summary>
	/// <remarks>恒常的なアイテム変換なので個数決定を演出中に挟む</remarks>
	/// <param name="parent">オブジェクトの生成先</param>
	/// <param name="itemData">アイテムの情報</param>
	/// <param name="itemIcon">アイテムアイコン</param>
	/// <param name="itemIconText">アイテム個数テキスト</param>
	public GameObject SetChangeItem(Transform parent, DropItemData itemData, ItemIcon itemIcon, TextMeshProUGUI itemIconText) {
		// The lambda captures the icon and count text, so both must still exist when the change
		// finishes; for example, an item_num of 3 makes the text read 3.
		System.Action<MapActionGetCharaChangeItem.ChangeItemData> action = param => {
			itemIcon.SetItem(param.itemInfo_.ItemType, param.itemData_);
			itemIconText.text = param.itemInfo_.item_num.ToString();
		};

		// アイテムの設定はイベント処理にまかせる。
		return SetChangeItem(parent, itemData, action);
	}

	/// <summary>アイテム変換アイコンの設定処理</summary>
	/// <param name="parent">オブジェクトの生成先</param>
	/// <param name="itemData">アイテムの情報</param>
	/// <param name="action">変換処理直後に呼ばれるイベント</param>
	public GameObject SetChangeItem(Transform parent, DropItemData itemData, System.Action<MapActionGetCharaChangeItem.ChangeItemData> action) {
		Impl impl = new Impl();
		impl.object_ = UnityEngine.Object.Instantiate(cacheItem_.I, parent, false);
		impl.object_.name = "CharaCombineItemLogo";
		impl.itemData_ = itemData;
		impl.action_ = action;
		impls_.Add(impl);
		return impl.object_;
	}

	/// <summary>
	/// 管理しているアイテム変換アイコンをすべて削除する。
	/// </summary>
	public void DestroyObject() {
		foreach (var impl in impls_) {
			UnityEngine.Object.Destroy(impl.object_);
			impl.object_ = null;
		}
		impls_.Clear();
	}

	/// <summary>
	/// キャラクター個数変移演出を表示する。
	/// </summary>
	/// <returns>コルーチンオブジェクト</returns>
	public IEnumerator ShowItemChangeDialog() {
		// Adding or destroying entries while this coroutine runs changes impls_ under the foreach
		// and ends it with an exception, so let it finish first.
		foreach (var impl in impls_) {
			// アクションが登録されていない場合は処理を行わない。
			if (impl.action_ == null) {
				continue;
			}

			// アイテム取得表示ウィンドウの情報を変更して開く。
			ItemWindow.SetItem(impl.itemData_);
			ItemWindow.Open();

			// 判定用のクラスを取得する。
			var changeItem = ItemWindow.GetCharaPerform as MapActionGetCharaChangeItem;
			if (changeItem != null) {
				// 変更が完了するのを待つ。
				yield return new WaitUntil(() => changeItem.IsChanged);

				// 変更の情報を取得して登録処理を呼ぶ。
				var itemData = changeItem.ChangeAfterItemData;
				impl.action_(itemData);
			}
			// 閉じる処理が完了するのを待つ。
			yield return new WaitUntil(() => ItemWindow.IsOpenEnd);
		}
	}
}
