/*
 * Shows a friend list through a fixed pool of ten plates that are refilled as the user scrolls, so
 * the list can be longer than the pool. topIndex_ is the data index shown in the first plate, and
 * SetupTable copies data_.ParamList from that index into the plates and sizes the grid. Once no
 * pointer or touch is down, Update checks the grid position against two thresholds. Past the upper
 * one it loads through data_.Operate and moves the window forward; past the lower one it moves the
 * window back. Both cases reposition the grid between the thresholds by lerp_, and isNetworking_
 * and isTopMove_ keep shifts and loads from overlapping.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [仕様] メンバーテーブルクラス.
/// </summary>
public abstract class MenuFriendPlayerTable<T>: IMenuFriendPlayer
	where T: MenuFriendData, new()
{
	/********************************.
	*	定数・定義
	.********************************/
	#region 定数・定義
	#endregion
	
	
	/********************************.
	*	クラス定義
	.********************************/
	#region クラス定義
	#endregion
	
	
	/********************************.
	*	メンバ変数
	.********************************/
	#region メンバ変数
	/// <summary>
	/// 画面.
	/// </summary>
	private MenuAnimatorObject layout_ = null;

	/// <summary>
	/// 紐付けGridチェック.
	/// </summary>
	private RectTransform gridRoot_ = null;

	/// <summary>
	/// スクロールコンポーネント.
	/// </summary>
	private ScrollRect scrollRect_ = null;

	/// <summary>
	/// スクロールを戻す閾値(下).
	/// </summary>
	private readonly float minThreashold_;

	/// <summary>
	/// スクロールを戻す閾値(上).
	/// </summary>
	private readonly float maxThreashold_;

	/// <summary>
	/// テーブル上の先頭のデータ.
	/// </summary>
	private int topIndex_ = 0;

	/// <summary>
	/// テーブルの座標を戻すlerp値.
	/// </summary>
	private float lerp_ = 0.0f;

	/// <summary>
	/// スクロール移動中.
	/// </summary>
	private bool isTopMove_ = false;

	/// <summary>
	/// 通信中.
	/// </summary>
	private bool isNetworking_ = false;

	/// <summary>
	/// テーブル.
	/// </summary>
	protected MenuFriendPlayerPlate[] table_ = null;

	/// <summary>
	/// データ.
	/// </summary>
	protected T data_ = null;
	
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Friend/FriendList");
	#endregion
	
	
	/********************************.
	*	プロパティ
	.********************************/
	#region プロパティ
	#endregion
	

	/********************************.
	*	パブリック関数
	.********************************/
	#region パブリック関数
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuFriendPlayerTable(Transform parent)
	{
		// 画面生成
		layout_ = new MenuAnimatorObject(parent, cacheObj_.I, "FriendList");

		Transform root = layout_.RootObject.transform;
		
		// テーブル関連取得
		Transform scrollRoot = root.Find("List/Scroll View");
		// Clamped movement with zero elasticity keeps the grid within its bounds, the range the
		// thresholds are compared against.
		scrollRect_ = scrollRoot.GetComponent<ScrollRect>();
		// ムーブタイプ固定
		scrollRect_.movementType = ScrollRect.MovementType.Clamped;
		// 反発弾性度
		scrollRect_.elasticity = 0.0f;
		gridRoot_ = scrollRoot.Find("Viewport/ListLayout") as RectTransform;
		
		// テーブルデータ生成
		table_ = new MenuFriendPlayerPlate[10];
		// データ初期化
		data_ = new T();

		// テーブル生成
		for (int i = 0; i < table_.Length; ++i)
		{
			// Each plate is parented to the grid and given its slot number; the same ten plates
			// are refilled for every page.
			table_[i] = new MenuFriendPlayerPlate(gridRoot_, i);
			// 削除モード
			table_[i].SetMode(MenuFriendPlayerPlate.Mode.Remove);
			// 表示オリジナルデータで非アクティブに
			table_[i].SetActive(false);
		}

		// 先頭データのインデックスを初期化
		topIndex_ = 0;
		lerp_ = 0f;
		
		// テーブルをセットアップ
		SetTable();

		// グリッドサイズ調整
		GridLayoutGroup grid = gridRoot_.GetComponent<GridLayoutGroup>();
		// The initial grid height is ten full rows, so a cell height of 100 gives 1000.
		gridRoot_.sizeDelta = new Vector2(gridRoot_.sizeDelta.x, grid.cellSize.y * table_.Length);

		isTopMove_ = false;
		// スクロール座標範囲
		RectTransform scroll = scrollRoot as RectTransform;
		minThreashold_ = 2.0f;
		// The upper threshold is the full ten-row height minus the viewport height, less 2 and at
		// least 0. A cell of 100 and a viewport of 600 give 1000 - 600 - 2 = 398, while the lower
		// threshold is fixed at 2.
		maxThreashold_ = grid.cellSize.y * table_.Length - scroll.sizeDelta.y;
		maxThreashold_ = Mathf.Max(0f, maxThreashold_ - 2.0f);

		// アニメーション開始(In)
		layout_.Animator.In();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		//--------------------.
		// タップしていたらスキップ
		//--------------------.
		if(Input.GetMouseButton(0) || Input.touchCount > 0){ return; }

		//--------------------.
		// 通信中ならスキップ
		//--------------------.
		if(isNetworking_){ return; }

		//--------------------.
		// スクロールをループさせる
		//--------------------.
		// 上に到達
		if(gridRoot_.transform.localPosition.y > maxThreashold_ && topIndex_ < data_.ParamList.Count)
		{
			// スクロール移動フラグ管理
			if(!isTopMove_)
			{
				// isTopMove_ stops a second load from starting on later frames while the grid
				// still sits past the threshold, and the coroutine's isNetworking_ then pauses
				// Update until the shift is done.
				isTopMove_ = true;
				// 上Scroll
				MenuCoroutineComponent component = layout_.RootObject.AddComponent<MenuCoroutineComponent>();
				component.SetCoroutine(new MenuCoroutineFunc(UpperSlideCoroutine));
			}
		}
		// 下に到達
		else if(gridRoot_.localPosition.y < minThreashold_ && topIndex_ > 0)
		{
			// スクロール移動フラグ管理
			if(!isTopMove_)
			{
				isTopMove_ = true;
				// 元の位置に戻る
				int oldindex = topIndex_;
				// Moving back by one step: a topIndex_ of 20 with IndexStep 5 gives 15 and lerp_
				// 1, so the grid jumps to maxThreashold_. A topIndex_ of 3 gives 0 and lerp_ 0.6,
				// so y = 2 + 0.6 * (398 - 2) = 239.6 with the thresholds above.
				topIndex_ = Math.Max(topIndex_-data_.IndexStep, 0);
				lerp_ = (float)(oldindex - topIndex_)/(float)data_.IndexStep;
				float y = Mathf.Lerp(minThreashold_, maxThreashold_, lerp_);
				gridRoot_.localPosition = new Vector3(0, y, 0);

				// テーブル再構築
				SetupTable();
			}
		}
		else
		{
			// The flag is cleared only in the middle range, so each arrival at an edge triggers a
			// single shift.
			isTopMove_ = false;
		}
	}
	
	/// <summary>
	/// 破棄.
	/// </summary>
	public void Destroy()
	{
		// アニメーションが終わったら消す
		MenuCoroutineComponent component = layout_.RootObject.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(DestroyCoroutine));
	}
	
	/// <summary>
	/// 破棄コルーチン.
	/// </summary>
	private IEnumerator DestroyCoroutine()
	{
		// アニメーション終了(Out)
		yield return FadeOut();

		// 画面削除
		UnityEngine.Object.Destroy(layout_.RootObject);
		layout_ = null;
	}
	
	/// <summary>
	/// テーブル生成.
	/// </summary>
	public virtual void SetupTable()
	{
		// Plate i shows entry topIndex_ + i.
		for (int i = 0; i < table_.Length; ++i)
		{
			int index = topIndex_ + i;
			// テーブルごえたら消す
			if(index >= data_.ParamList.Count)
			{
				table_[i].SetActive(false);
			}
			else
			{
				MenuFriendData.Param param = data_.ParamList[index];

				table_[i].SetActive(true);
				table_[i].Setup(param.info_, param.relationType_);
			}
		}

		// グリッドサイズ調整
		int count = table_.Length;
		// The grid height becomes min(10, count) rows, so 3 entries give three rows and an empty
		// list gives a height of 0.
		if (count > data_.ParamList.Count)
		{
			count = data_.ParamList.Count;
		}
		GridLayoutGroup grid = gridRoot_.GetComponent<GridLayoutGroup>();
		// 0も考慮するよ下はScrollの高さまで行くので
		gridRoot_.sizeDelta = new Vector2(gridRoot_.sizeDelta.x, grid.cellSize.y * count);
	}

	/// <summary>
	/// Inアニメーション開始.
	/// </summary>
	public IEnumerator FadeIn()
	{
		yield return new WaitWhile(() => layout_ == null);
		
		MenuInOutAnimator animator = layout_.Animator;
		// アニメーション開始(In)
		animator.In();

		// アニメーション終了待ち
		yield return new WaitWhile(() => !animator.IsName(0, "Show"));
	}
	
	/// <summary>
	/// Outアニメーション開始.
	/// </summary>
	public IEnumerator FadeOut()
	{
		yield return new WaitWhile(() => layout_ == null);

		MenuInOutAnimator animator = layout_.Animator;
		// アニメーション開始(Out)
		animator.Out();

		// アニメーション終了待ち
		yield return new WaitWhile(() => !animator.IsName(0, "Hide"));
	}
	#endregion
	

	/********************************.
	*	プライベート関数
	.********************************/
	#region プライベート関数
	/// <summary>
	/// 処理 - 上スライドコルーチン.
	/// </summary>
	private IEnumerator UpperSlideCoroutine()
	{
		isNetworking_ = true;
		// Operate is awaited before SetupUpperSlide reads ParamList and IsAllGet. isNetworking_
		// stays set across the wait and is cleared in SetupUpperSlide.
		yield return data_.Operate();
		SetupUpperSlide();
	}

	/// <summary>
	/// 上スライド時の付帯処理.
	/// </summary>
	private void SetupUpperSlide()
	{
		int currentHead = topIndex_;
		// The window moves forward one step but is pulled back so that the last page shows in
		// full. With topIndex_ 0, IndexStep 5 and IsAllGet with 12 entries, endIndex is min(15,
		// 12) = 12, and topIndex_ 5 becomes 12 - 10 = 2.
		int maxPage = data_.IndexStep*2;
		int lastIndex = topIndex_ + data_.IndexStep;
		int endIndex = lastIndex + maxPage;
		if(data_.IsAllGet)endIndex = Math.Min(endIndex, data_.ParamList.Count);

		topIndex_ = lastIndex;
		// 最終ページ丸ごと見せるために、差分で調整
		if(topIndex_ + maxPage > endIndex)
		{
			topIndex_ = endIndex - maxPage;
		}
		// 負数使い対策
		if(topIndex_ < 0)
		{
			// A list shorter than two steps can give a negative start, which is clamped to 0.
			topIndex_ = 0;
		}

		// 戻す座標 ルール消してるので調整
		int sheadMoved = topIndex_ + data_.IndexStep;
		// lerp_ places the grid relative to the old head. In the example, (2 + 5 - 0) / 5 = 1.4
		// folds to 0.6. Without IsAllGet topIndex_ stays 5, giving 10 / 5 = 2, which folds to 0
		// and puts the grid at the lower threshold.
		int sdiff = sheadMoved - currentHead;
		lerp_ = (float)sdiff/(float)data_.IndexStep;

		if(lerp_ > 1f)
		{
			lerp_ = 2f - lerp_;
		}
		
		if(lerp_ > 1f || lerp_ < 0f)
		{
			// A value still outside 0..1 keeps only its fractional part, so -1.5 becomes -0.5,
			// which Mathf.Lerp then clamps to 0.
			lerp_ -= (int)(lerp_);
		}

		// テーブル再構築
		SetupTable();

		isNetworking_ = false;
		// スクロール位置調整
		float y = Mathf.Lerp(minThreashold_, maxThreashold_, lerp_);
		gridRoot_.localPosition = new Vector3(0, y, 0);
	}


	/// <summary>
	/// テーブル生成.
	/// </summary>
	protected void SetTable()
	{
		// 一覧の取得開始
		MenuCoroutineComponent component = layout_.RootObject.AddComponent<MenuCoroutineComponent>();
		// The first load starts from the constructor, so the plates stay hidden until Operate
		// returns.
		component.SetCoroutine(new MenuCoroutineFunc(SetTableCoroutine));
	}

	/// <summary>
	/// 処理 - テーブルセットコルーチン.
	/// </summary>
	private IEnumerator SetTableCoroutine()
	{
		isNetworking_ = true;
		yield return data_.Operate();
		SetupTable();
		isNetworking_ = false;
	}
	#endregion
}
