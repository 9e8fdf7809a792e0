/*
 * Screen for choosing which character the player offers as helper. It shows the current helper on
 * a plate, and a transparent panel over the plate opens that character's detail on tap or long
 * press. BtnApply opens a character table, built on first use and reused. Update drives a small
 * state machine: None, then Select while waiting for a pick, then Dialog for the confirm answer
 * and the request that follows. A completed request writes the new HelpYaorozuId into the player
 * data, refreshes the plate and returns to None. While the detail view is open, Update only
 * watches for its return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.Events;

/// <summary>
/// [仕様] ヘルパー登録クラス.
/// </summary>
public class MenuFriendRegisterHelper : IMenuFriendPlayer
{
	/********************************.
	*	定数・定義
	.********************************/
	#region 定数・定義
	/// <summary>
	/// シーケンス.
	/// </summary>
	private enum Sequence
	{
		/// <summary>
		/// None is the plate screen, Select shows the table and waits for a pick, and Dialog waits
		/// for the confirm answer and the request.
		/// </summary>
		None = 0,
		Select,
		Dialog,
	}
	
	/// <summary>
	/// ダイアログ.
	/// </summary>
	private enum Dialog
	{
		None = 0,
		Ok,
		Cancel,
	}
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
	/// 親.
	/// </summary>
	private Transform parent_ = null;

	/// <summary>
	/// ヘルパー情報プレート.
	/// </summary>
	private MenuHelperInfoPlate plate_ = null;

	/// <summary>
	/// テーブル.
	/// </summary>
	private MenuYaorozuTable table_ = null;

	/// <summary>
	/// 選択したヘルパーID.
	/// </summary>
	private int selectHelperId_ = 0;

	/// <summary>
	/// 選択中の妖乙女データ.
	/// </summary>
	private MenuCharacterData keepCharacterData_ = null;

	/// <summary>
	/// シーケンスID.
	/// </summary>
	private Sequence seqId_ = Sequence.None;

	/// <summary>
	/// ダイアログID.
	/// </summary>
	private Dialog dialogId_ = Dialog.None;

	/// <summary>
	/// パネルオブジェクト.
	/// </summary>
	private MenuPanelObject panelObj_ = null;

	/// <summary>
	/// 画面.
	/// </summary>
	private MenuAnimatorObject layout_ = null;

	/// <summary>
	/// 詳細系操作フラグ.
	/// </summary>
	private bool isDetail_ = false;

	/// <summary>
	/// 通信クラス.
	/// </summary>
	private MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper> webOp_ = null;
	
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Friend/Helper");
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
	public MenuFriendRegisterHelper(Transform parent)
	{
		parent_ = parent;
		table_ = null;
		dialogId_ = Dialog.None;
		seqId_ = Sequence.None;
		selectHelperId_ = 0;
		webOp_ = new MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper>();
		// 画面生成
		layout_ = new MenuAnimatorObject(parent, cacheObj_.I, "Helper");

		// ヘルパーホーム
		plate_ = new MenuHelperInfoPlate(layout_.RootObject.transform, "RegisterHelper");
		// Passing null makes the plate's own click do nothing; taps on the plate are taken by the
		// transparent panel created below.
		plate_.RegisterClickAction(null);

		// ヘルパー詳細生成
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
		// The shared detail view is created once and hidden; later code reaches it through
		// MenuManager.YaorozuDetail.
		detail.Initialize(MenuYaorozuDetail.Mode.Default);
		detail.SetActive(false);

		isDetail_ = false;

		// ヘルパーホームに一回り大きいパネルを生成
		RectTransform rect = plate_.Object.transform as RectTransform;
		// The panel takes the plate's local position and size with a fully transparent color, so
		// it lies over the plate and receives its taps.
		panelObj_ = new MenuPanelObject(layout_.RootObject.transform, "PanelObject", rect.localPosition, rect.sizeDelta, new Color(0f, 0f, 0f, 0f));
		// ヘルパーホームに一回り大きいパネルにボタンをつける
		ExButton panel = panelObj_.Object.AddComponent<ExButton>();
		// A tap and a long press both open the detail of the current helper.
		panel.onClick.AddListener(SetRegisterHelperDetail);
		panel.OnLongPress.AddListener(SetRegisterHelperDetail);

		// 選択画面に移行するボタン
		Button registerButton = layout_.RootObject.transform.Find("BtnApply").GetComponent<Button>();
		registerButton.onClick.AddListener(GoToSelect);

		// サポート情報設定
		keepCharacterData_ = null;
		Setup();

		// アニメーション開始(In)
		layout_.Animator.In();

		//----------------.
		// メニューマネージャへテーブルの戻る動作を登録
		//----------------.
		MenuManager.RegisterBackButtonAction(BackFromSelect);
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		// While the detail view is open, the sequence is paused. When it reports back, the plate
		// is refreshed and the table's scrolling is turned on again and rearranged.
		if (isDetail_)
		{
			//--------------------.
			// 戻ってきたか
			//--------------------.
			MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
			if (detail.IsBack)
			{
				Setup();

				detail.ClearBackFlag();
				detail.SetActive(false);
				isDetail_ = false;

				// チェック解除
				if (table_ != null)
				{
					table_.SetEnableScrollRect(true);
					table_.Control.Rearray();
				}
			}
			return;
		}

		//--------------------.
		// シーケンス処理
		//--------------------.
		switch (seqId_)
		{
			case Sequence.Select:
				{
					//--------------------.
					// 妖乙女が選択されたら
					//--------------------.
					if (table_ != null && table_.SelectInfo != null)
					{
						// The pick is kept in keepCharacterData_ because ProcWebOperate reads its
						// MasterId frames later, when the request is sent.
						MenuCharacterData data = table_.SelectInfo.CharacterData;
						// 選択中の妖乙女データを保存
						keepCharacterData_ = data;

						// 詳細表示 or ダイアログ
						if (table_.IsLongTap)
						{
							// A long tap opens the detail and leaves the sequence at Select, while
							// a normal tap opens the confirm dialog. The selection is cleared in
							// both cases so it is not handled again next frame.
							ProcToDetail(keepCharacterData_);
						}
						else
						{
							// ダイアログ生成 - コールバック設定
							MenuCommonDialog.ConfirmChangeHelper(DialogCallback);
							seqId_ = Sequence.Dialog;
						}
						// 妖乙女選択情報を消去
						table_.ClearSelectInfo();
					}
				}
				break;

			case Sequence.Dialog:
				{
					//--------------------.
					// ダイアログ
					//--------------------.
					switch (dialogId_)
					{
						//--------------------.
						// OKを押したら選択している妖乙女をヘルパーに設定し、元の画面に戻る
						//--------------------.
						case Dialog.Ok:
							// ProcWebOperate returns false while the request is pending, so this
							// branch repeats every frame until a result arrives.
							if (ProcWebOperate())
							{
								if (webOp_.Result == MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper>.ResultId.Complete)
								{
								// ユーザーデータ更新
								UserData userData = Singleton<LoadUserData>.Instance.Data;
								PlayerData player = userData.Player;
								// The new helper ID is set on the player data, which is assigned
								// back to userData.Player before the plate is rebuilt from it.
								player.HelpYaorozuId = selectHelperId_;
								userData.Player = player;

								// サポート(妖乙女即時反映)設定
								Setup();

								BackFromSelect();
								}
								else
								{
									// Any result other than Complete returns to the table so
									// another character can be picked.
									seqId_ = Sequence.Select;
								}

								dialogId_ = Dialog.None;
								// ProcWebOperate sends only while Result is None, and Result stays
								// set on the old instance, so a new instance is needed for the
								// next confirm.
								webOp_ = new MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper>();
							}
							break;

						//--------------------.
						// キャンセルで選択制御に戻る
						//--------------------.
						case Dialog.Cancel:

							// Cancel returns to Select without a request, with the table still
							// shown.
							seqId_ = Sequence.Select;
							dialogId_ = Dialog.None;
							break;
					}
				}
				break;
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
		// The table lives under parent_, not under the layout root, so it is hidden here because
		// destroying the root does not remove it.
		if (table_ != null)
		{
			table_.SetActive(false);
		}
		// アニメーション終了(Out)
		yield return FadeOut();
		
		// 画面削除
		UnityEngine.Object.Destroy(layout_.RootObject);
		layout_ = null;
	}

	/// <summary>
	/// 詳細表示.
	/// </summary>
	private void ProcToDetail(MenuCharacterData data)
	{
		// Null data, as when no helper character is found, leaves the screen unchanged.
		if (data == null)
		{
			return;
		}

		// 妖乙女詳細画面表示開始
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
		detail.SetYaorozuData(data);
		detail.SetActive(true);

		//---------------.
		// チェック外す
		//---------------.
		if (table_ != null)
		{
			// Scrolling on the table is turned off while the detail is open and restored in Update
			// when it closes.
			table_.SetEnableScrollRect(false);
		}

		isDetail_ = true;
	}

	/// <summary>
	/// Web処理.
	/// </summary>
	private bool ProcWebOperate()
	{
		// The result persists on webOp_ until Update replaces it once the request has finished.
		switch (webOp_.Result)
		{
			// With no result yet, a request is sent only if none is running, so the repeated calls
			// from Update send one request; returning false tells the caller to keep waiting.
			case MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper>.ResultId.None:
				// サポート設定(妖乙女)要求
				if (!webOp_.IsRunning)
				{
					Web.RequestYaorozuSetYaorozuAsHelper request = new Web.RequestYaorozuSetYaorozuAsHelper()
					{
						yaorozu_id = keepCharacterData_.Data.MasterId
					};
					webOp_.Execute(request);
				}
				return false;

			// On Complete the chosen MasterId is stored for Update. Other results return true
			// without storing it, and Update checks Result itself.
			case MenuWebUtility<Web.RequestYaorozuSetYaorozuAsHelper, Web.ResponseYaorozuSetYaorozuAsHelper>.ResultId.Complete:
				// ID取得
				selectHelperId_ = keepCharacterData_.Data.MasterId;
				break;
		}
		return true;
	}

	/// <summary>
	/// Inアニメーション開始.
	/// </summary>
	public IEnumerator FadeIn()
	{
		// Needs layout_ to be set: there is no wait here, and DestroyCoroutine sets it to null.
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
	/// サポート設定.
	/// </summary>
	private void Setup()
	{
		// plate_.Setup leaves the plate as it was when the player's helper character is not found.
		plate_.Setup(Singleton<LoadUserData>.Instance.Data);
		// 「フォロー中」アイコンはオフにしておく
		Transform root = plate_.Object.transform.Find("HelpPlate/NameLayout");
		Transform iconFollowers = root.Find("Followers");
		iconFollowers.gameObject.SetActive(false);
	}

	/// <summary>
	/// サポート、選択に進む時操作系統.
	/// </summary>
	private void GoToSelect()
	{
		// Only acts from None, so repeated taps while the table or dialog is up are ignored.
		if (seqId_ != Sequence.None)
		{
			return;
		}

		// 状態変更
		seqId_ = Sequence.Select;
		// アニメーション開始(Out)
		layout_.Animator.Out();

		if (table_ == null)
		{
			// テーブルソート保存データ
			MenuProperty.SortType sortType = Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.YaorozuTable);
			// The table is built only on the first call and reused afterwards; a change of its
			// sort type is saved through SetSaveData.
			table_ = new MenuYaorozuTable(parent_, MenuResidentData.YaorozuTable, sortType, SetSaveData, null);
			// タイトル変更
			table_.Title.text = MixedTextMasterData.GetValue("MenuTitleYaorozuSelect");
		}
		// 妖乙女テーブル表示
		table_.SetActive(true);
	}

	/// <summary>
	/// 選択から戻る時の操作系統.
	/// </summary>
	private void BackFromSelect()
	{
		// This is also registered as the back-button action, so it ignores calls while already at
		// None.
		if (seqId_ == Sequence.None)
		{
			return;
		}

		// 状態変更
		seqId_ = Sequence.None;
		// アニメーション開始(In)
		layout_.Animator.In();

		table_.SetActive(false);
	}

	/// <summary>
	/// ダイアログを閉じた時.
	/// </summary>
	private void DialogCallback(int index)
	{
		// Only an index equal to Dialog.Ok (1) counts as OK; 0, 2 or any other value is treated as
		// Cancel.
		dialogId_ = (Dialog)((index == (int)Dialog.Ok) ? Dialog.Ok : Dialog.Cancel);
	}

	/// <summary>
	/// 妖乙女テーブルソートタイプ保存.
	/// </summary>
	private void SetSaveData(MenuProperty.SortType type)
	{
		Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.YaorozuTable, type);
	}

	/// <summary>
	/// ヘルパー詳細表示.
	/// </summary>
	private void SetRegisterHelperDetail()
	{
		if (isDetail_)
		{
			return;
		}

		UserData userData = Singleton<LoadUserData>.Instance.Data;
		PlayerData player = userData.Player;

		// メンバー情報管理からヘルパーの妖乙女を取得
		MenuCharacterData data = userData.YaorozuList.GetItemOrDefault(player.HelpYaorozuId);
		// The current helper is looked up by HelpYaorozuId; a missing entry gives null, which
		// ProcToDetail ignores.
		ProcToDetail(data);
	}
	#endregion
}
