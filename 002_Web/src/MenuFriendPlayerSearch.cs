/*
 * Lets the player look up another player by a numeric ID and shows the result on a separate player
 * plate. The search button runs ProcSearch, which starts ProcSearchCoroutine. A successful
 * response fills the plate, shows it and animates the search layout out. Update then waits for the
 * plate to report that its action ran, brings the layout back in and hides the plate.
 * isNetworking_ blocks new searches until the current request ends, and Destroy hides any shown
 * plate before the out animation and the removal of the layout root.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// [仕様] メンバー検索クラス.
/// </summary>
public class MenuFriendPlayerSearch : IMenuFriendPlayer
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
	/// 入力フィールド.
	/// </summary>
	private TMP_InputField inputField_ = null;

	/// <summary>
	/// プレイヤープレート.
	/// </summary>
	private MenuFriendPlayerPlate player_ = null;

	/// <summary>
	/// プレイヤーを表示するか.
	/// </summary>
	private bool isViewPlayer_ = false;

	/// <summary>
	/// 通信中か.
	/// </summary>
	private bool isNetworking_ = false;

	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Friend/Search");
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
	public MenuFriendPlayerSearch(Transform parent)
	{
		// 画面生成
		layout_ = new MenuAnimatorObject(parent, cacheObj_.I, "Search");

		// Every child lookup below goes through this root, so the layout needs children named
		// InputField, Btn and Player/PlayerID. Find returns null otherwise, and GetComponent on it
		// then throws.
		Transform root = layout_.RootObject.transform;

		// 入力フィールドの取得
		inputField_ = root.Find("InputField").GetComponent<TMP_InputField>();
		// コンテンツタイプの設定(IDなので整数のみ)
		inputField_.contentType = TMP_InputField.ContentType.IntegerNumber;
		// 検索ボタンの取得
		Button searchButton = root.Find("Btn").GetComponent<Button>();
		// ボタン処理の登録
		searchButton.onClick.AddListener(ProcSearch);
		
		UserData username = Singleton<LoadUserData>.Instance.Data;
		TextMeshProUGUI playerId = root.Find("Player/PlayerID").GetComponent<TextMeshProUGUI>();
		playerId.text = Singleton<MenuLocalDataUtility>.Instance.GetPlayerIdForView();
		
		// プレイヤープレートの生成
		player_ = new MenuFriendPlayerPlate(parent, 0);
		// モード設定
		player_.SetMode(MenuFriendPlayerPlate.Mode.Apply);
		// プレイヤープレートを非表示にしておく
		player_.SetActive(false);

		// データ初期化
		isViewPlayer_ = false;
		// The result plate was created under parent rather than under the layout root, so it is
		// shown and hidden apart from the search layout, and these flags track that.
		isNetworking_ = false;

		// アニメーション開始
		layout_.Animator.In();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		//--------------------.
		// プレイヤを表示しているか
		//--------------------.
		if (isViewPlayer_ && player_.IsExecute)
		{
			// アニメーション開始(In)
			layout_.Animator.In();

			// 検索後、友達の処理をしたので、以下の処理を行う
			isViewPlayer_ = false;
			// プレイヤプレートを非表示にしておく
			player_.SetActive(false);
			// 処理終了
			player_.ClearExecute();
		}
	}
	
	/// <summary>
	/// 破棄.
	/// </summary>
	public void Destroy()
	{
		// アニメーションが終わったら消す
		MenuCoroutineComponent component = layout_.RootObject.AddComponent<MenuCoroutineComponent>();
		// Removal runs as a coroutine hosted on the layout root, so the out animation can finish
		// before the root, and the component with it, is destroyed.
		component.SetCoroutine(new MenuCoroutineFunc(DestroyCoroutine));
	}
	
	/// <summary>
	/// 破棄コルーチン.
	/// </summary>
	private IEnumerator DestroyCoroutine()
	{
		// A plate still showing a search result is hidden and its execute flag cleared here,
		// because destroying the layout root does not touch the plate.
		if (isViewPlayer_)
		{
			// プレイヤプレートを非表示にしておく
			isViewPlayer_ = false;
			player_.SetActive(false);
			// 処理終了
			player_.ClearExecute();
		}

		// アニメーション終了(Out)
		yield return FadeOut();

		// 画面削除
		UnityEngine.Object.Destroy(layout_.RootObject);
		// After this, FadeIn and FadeOut wait for layout_ to be non-null, and only the constructor
		// sets it.
		layout_ = null;
	}
	
	/// <summary>
	/// Inアニメーション開始.
	/// </summary>
	public IEnumerator FadeIn()
	{
		// Holds the coroutine until layout_ exists, then reads the animator into a local so the
		// later wait closure uses that instance.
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
	/// 処理 - メンバ検索.
	/// </summary>
	private void ProcSearch()
	{
		// テキスト値の取得
		ulong targetId = 0;
		// TryParse rejects empty text, a minus sign and values above ulong.MaxValue, so such taps
		// do nothing and the text stays; "42" gives a targetId of 42.
		if (ulong.TryParse(inputField_.text, out targetId))
		{
			bool isNeg1 = (isNetworking_);
			// The raw text, not the parsed number, is compared with the player's own unique ID, so
			// a search for oneself is dropped before any request.
			bool isNeg2 = (Singleton<UserIdentifier.Body>.Instance.uniqueId_.CompareTo(inputField_.text) == 0);
			if (isNeg1 || isNeg2) { return; }
			// The request runs on the layout root with the parsed ID, and the input is cleared
			// right away rather than after the response.
			MenuCoroutineComponent component = layout_.RootObject.AddComponent<MenuCoroutineComponent>();
			component.SetCoroutine(new MenuCoroutineFunc<ulong>(ProcSearchCoroutine, targetId));

			// 処理を実行したら、入力欄をクリアする
			inputField_.text = string.Empty;
		}
	}

	/// <summary>
	/// 処理 - メンバ検索コルーチン.
	/// </summary>
	private IEnumerator ProcSearchCoroutine(ulong targetId)
	{
		// Set before the request so that ProcSearch ignores further taps; it is cleared after the
		// switch whatever the result.
		isNetworking_ = true;
		MenuWebUtility<Web.RequestFriendSearch, Web.ResponseFriendSearch> webOp = new MenuWebUtility<Web.RequestFriendSearch, Web.ResponseFriendSearch>();
		// In the Error branch, only error codes added to ExceptErrorCode lead to the search error
		// dialog; other errors show nothing here.
		webOp.ExceptErrorCode.Add(10620301);
		webOp.ExceptErrorCode.Add(10620302);
		Web.RequestFriendSearch request = new Web.RequestFriendSearch()
		{
			target_unique_id = targetId
		};
		// webキャッシュがたくさんはられるのは避けたいので直接通信
		yield return webOp.ExecuteCoroutine(request);

		// Only Complete and Error are handled; any other result falls through to clearing
		// isNetworking_ with no change on screen.
		switch (webOp.Result)
		{
			case MenuWebUtility<Web.RequestFriendSearch, Web.ResponseFriendSearch>.ResultId.Complete:
				{
					Web.ResponseFriendSearch res = webOp.Response;
					//-------------------------------.
					// プレイヤプレート情報を構築して表示
					//-------------------------------.
					isViewPlayer_ = true;
					// isViewPlayer_ lets Update restore the search layout once the plate reports
					// that its action was executed.
					player_.SetActive(true);
					// The friend record takes the ID that was searched rather than one from the
					// response, together with the response's profile and follow fields; the
					// relation type below is derived from the two follow flags.
					Web.Friend info = new Web.Friend()
					{
						unique_id = targetId,
						nickname = res.nickname,
						rank = res.rank,
						latest_login_time = res.latest_login_time,
						help_yaorozu = res.help_yaorozu,
						is_follower = res.is_follower,
						is_following = res.is_following
					};
					player_.Setup(info, MenuFriendData.GetRelationType(res.is_following, res.is_follower));

					// 検索画面を隠す(Out)
					layout_.Animator.Out();
				}
				break;

			case MenuWebUtility<Web.RequestFriendSearch, Web.ResponseFriendSearch>.ResultId.Error:
				{
					if (webOp.ExceptErrorCode.Exists(code => webOp.ErrorCode == code))
					{
						// エラーハンドリングあるやつはAPIレベルでなくても運営UIに出す
						yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(
							MixedTextMasterData.GetValue("MenuTitleFriendSearch"),
							MixedTextMasterData.GetValue("MenuFriendSearchErrorMsg"),
							null,
							null);
					}
				}
				break;
		}
		isNetworking_ = false;
		yield return null;
	}
	#endregion
}
