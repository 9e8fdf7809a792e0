/*
 * Builds and runs the character detail screen. Initialize adds a half-transparent tap guard,
 * creates the cached detail layout and connects helper controllers to its buttons: equipment
 * panel, enhancement list, report, voice and tutorial. It then finishes setup in ProcInitialize,
 * which sets IsInitialize. SetYaorozuData passes a character to those helpers and puts off the
 * visual setup to a coroutine that waits on IsInitialize. SetActive plays the in or out animation
 * and flips the shared header and footer the opposite way. The equipment-change flow hides this
 * screen and shows MenuYaorozuModification until it reports closed, then shows this screen again
 * and reloads the same character. The back button raises IsBack, which the caller reads and resets
 * with ClearBackFlag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using starling;

/// <summary>
/// 前衛キャラクター詳細
/// </summary>
public class MenuYaorozuDetail : MonoBehaviour
{	
	/// <summary>
	/// モード
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Only Default shows the favorite toggle (see SetMode). Simple skips the owned-equipment
		/// lookup and passes false to detailSet_.Setup. Tutorial disables the report button.
		/// </summary>
		Default = 0,	// デフォルト
		Simple,			// 簡易表示
		PictureBook,	// 図鑑
		Tutorial,		// チュートリアル
	}
	
	/// <summary>戻るフラグ</summary>
	public bool IsBack { get; private set; }
	/// <summary>初期化しているフラグ</summary>
	public bool IsInitialize { get; private set; }
	
	/// <summary>タップガード</summary>
	private GameObject tapguard_ = null;
	/// <summary>前衛キャラの装備情報</summary>
	private MenuYaorozuEquipment yaorozuEquip_ = null;
	/// <summary>キャラクターの育成データ</summary>
	private MenuCharacterData characterData_ = null;
	/// <summary>モードID</summary>
	private Mode modeId_;
	/// <summary>[Resources]キャッシュ用</summary>
	private CachedGameObject cacheObj_
		= new CachedGameObject("UI/Yaorozu/YaorozuDetail");
	/// <summary>デタールルート</summary>
	private MenuAnimatorObject detail_ = null;
	/// <summary>キャラクター装備を開く制御</summary>
	private MenuYaorozuDetailOpen detailOpen_ = null;
	/// <summary>詳細のセットアップ</summary>
	private MenuYaorozuDetailSet detailSet_ = null;
	/// <summary>育成のレポート</summary>
	private MenuYaorozuDetailReport detailReport_ = null;
	/// <summary>キャラ装備のコントロール</summary>
	private MenuYaorozuDetailEquipControl equipCtrl_ = null;
	/// <summary>キャラ装備の変更用</summary>
	private MenuYaorozuModification modification_ = null;
	/// <summary>ヘッダフッター</summary>
	private MenuHeaderFooter menuHeaderFooter_ = null;
	/// <summary>キャラのボイス再生</summary>
	private MenuYaorozuDetailVoice characterVoice_ = null;
	/// <summary>お気に入り制御</summary>
	private MenuToggle favorite_ = null;
	/// <summary>利用可能な強化制御</summary>
	private MenuYaorozuDetailEnhanceControl enhanceCtrl_ = null;
	/// <summary>チュートリアル用</summary>
	private MenuYaorozuDetailTutorialControl tutorialCtrl_ = null;
	/// <summary>ボタン：戻る</summary>
	private ExButton backBtn_;
	/// <summary>ボタン：詳細</summary>
	private ExButton reportBtn_;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(Mode modeId)
	{
		// Stored before ProcInitialize runs, because that coroutine calls SetMode(modeId_).
		// SetYaorozuData also compares against this value to decide whether to switch modes.
		modeId_ = modeId;

		// 戻りフラグクリア
		ClearBackFlag();

		// タップガードオブジェク作成
		tapguard_ = new GameObject("tapgurad");
		// The guard is sized to Screen.width by Screen.height and given a 50% black Image. The
		// Image's raycast target is on by default, so it catches taps aimed at the UI behind the
		// screen.
		RectTransform rtTapgurad = tapguard_.AddComponent<RectTransform>();
		rtTapgurad.SetParent(transform);
		rtTapgurad.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		rtTapgurad.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		rtTapgurad.sizeDelta = new Vector2(Screen.width, Screen.height);
		Image imgTapgurad = tapguard_.AddComponent<Image>();
		imgTapgurad.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);

		// 画面装飾
		detail_ = new MenuAnimatorObject(transform, cacheObj_.I, "YaorozuDetail");
        yaorozuEquip_ = new MenuYaorozuEquipment();
        Transform detailRoot = detail_.RootObject.transform;
        MenuClickComponent click = detail_.RootObject.AddComponent<MenuClickComponent>();
        // A tap anywhere on the detail root closes both the parameter plate and the equipment
        // panel through ClickEventCallback.
        click.ClickEvent = ClickEventCallback;

		// キャラクター画像と名前とプロフィールのボタンの紐づけ（画像・名前）
		// キャラクター画像と名前とプロフィールのボタンの紐づけ（プロフィール）
		characterVoice_ = new MenuYaorozuDetailVoice();
        // The experience table is loaded once here and kept by detailSet_ for later Setup calls.
        ExpTableMasterDataBundle expTableMasterData = ExpTableMasterDataBundle.Load();
		detailSet_ = new MenuYaorozuDetailSet(detailRoot, expTableMasterData, ClickCharacterImageCallback);

        // ステータス（戻る）
        backBtn_ = detailRoot.Find("BtnBack").GetComponent<ExButton>();
        backBtn_.onClick.AddListener(BackButtonCallback);

		// 装備
        detailOpen_ = new MenuYaorozuDetailOpen(detailRoot.Find("ParameterPlate"));
        equipCtrl_ = new MenuYaorozuDetailEquipControl(detailRoot);
        // The parameter plate's open button also closes the equipment panel, and below it the
        // enhancement list. Opening the plate therefore hides the other panels.
        detailOpen_.OpenButton.onClick.AddListener(equipCtrl_.Close);

		// 利用可能強化
        enhanceCtrl_ = new MenuYaorozuDetailEnhanceControl(detailRoot);
        // The ready callback decides whether the enhancement list may open and locks the other
        // panels. The finish callback redraws the stats and unlocks them.
        enhanceCtrl_.RegisterShowReadyAction(ShowReadyEnhanceListCallback);
        enhanceCtrl_.RegisterShowFinishAction(ShowFinishEnhanceListCallback);
        detailOpen_.OpenButton.onClick.AddListener(enhanceCtrl_.CloseEnhanceList);

		// チュートリアル
		tutorialCtrl_ = new MenuYaorozuDetailTutorialControl();

		// ヘッダフッター
		if (SingletonBehaviour<MenuRoot>.IsValid && MenuRoot.HeaderFooter.IsActive)
		{
			// The header and footer are captured only if they are active at this point. Otherwise
			// SetActive never toggles them.
			menuHeaderFooter_ = MenuRoot.HeaderFooter;
		}	

		// 育成報告画面
		detailReport_ = new MenuYaorozuDetailReport(transform, characterVoice_);

		// 育成報告ボタン
        reportBtn_ = detailRoot.Find("ParameterPlate/Parameter/BtnYaorozuIntroduction").GetComponent<ExButton>();
        // characterData_ is read when the button is clicked, so the report shows the character
        // most recently passed to SetYaorozuData.
        reportBtn_.onClick.AddListener(() =>
		{
            detailReport_.Setup(characterData_.Data, detailSet_.CharacterImage, detailSet_.RarityImage);
		});

		// Unity runs a coroutine up to its first yield inside StartCoroutine. ProcInitialize
		// yields only at its end, so IsInitialize is already true when Initialize returns, as long
		// as the GameObject is active.
		IsInitialize = false;
		StartCoroutine(ProcInitialize());
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private IEnumerator ProcInitialize()
	{
		// Second half of setup: favorite toggle, equipment-change screen, animator timing and the
		// first mode application.
		Transform rootCacheTr = detail_.RootObject.transform;

		Transform favoriteRoot = rootCacheTr.Find("TglFavorite");
		favorite_ = new MenuToggle(
			favoriteRoot.GetComponent<Toggle>(),
			favoriteRoot.GetComponent<Animator>());
		// Every value change on the toggle goes to FavoriteToggleCallback, which saves only real
		// changes.
		favorite_.Toggle.onValueChanged.AddListener(FavoriteToggleCallback);

		// キャラクター装備の変更
		modification_ = new MenuYaorozuModification(transform, tutorialCtrl_);
        // equipCtrl_ receives EquipChangeCoroutine as the routine that opens the equipment-change
        // flow.
        equipCtrl_.SetEquipChangeAciton(EquipChangeCoroutine);

		// Unscaled time keeps these animations playing even when Time.timeScale is 0.
		detail_.Animator.SetUpdateMode(AnimatorUpdateMode.UnscaledTime);
        detailOpen_.Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        equipCtrl_.Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

		// チュートリアルの一時対策
		SetMode(modeId_);

		IsInitialize = true;

		yield return null;
	}

	/// <summary>
	/// 戻りフラグクリア
	/// </summary>
	public void ClearBackFlag()
	{
		IsBack = false;
	}

	/// <summary>
	/// 戻るボタン押下時コールバック
	/// </summary>
	private void BackButtonCallback()
	{
		// Back presses are ignored until the tutorial controller reports the Complete sequence
		// finished.
		if (tutorialCtrl_.IsFinish(MenuYaorozuDetailTutorialControl.Sequence.Complete) == false)
		{
			return;
		}

        // 強化可能リスト制御
        if (enhanceCtrl_.IsShowEnhance)
        {
            // When the enhancement list is open, the first back press only closes it. A later
            // press sets IsBack.
            enhanceCtrl_.CloseEnhanceList();
            return;
        }

		// 戻るフラグON
		IsBack = true;
		// Both panels are closed before local data is saved.
		detailOpen_.Close();
		equipCtrl_.Close();

		// 変更を保存
		Singleton<MenuLocalDataUtility>.Instance.Save();
	}
	
	/// <summary>
	/// アクティブ
	/// </summary>
	public void SetActive (bool isActive)
	{
		// Re-enabled here because the hide path of SetActiveCoroutine disables this component once
		// the Hide state is reached.
		enabled = true;
		tapguard_.SetActive (isActive);
		StartCoroutine(SetActiveCoroutine(isActive));

		// 共通のヘッダとフッターをアクティブ操作
		if (menuHeaderFooter_ != null)
		{
			// The shared header and footer take the opposite state, so they show while this screen
			// is hidden.
			menuHeaderFooter_.SetActive(isActive == false);
		}
	}

	/// <summary>
	/// Waits for initialization, triggers In or Out, then waits until layer 0 reaches the Show or
	/// Hide state. EquipChangeCoroutine yields on this to wait for the animation.
	/// </summary>
	private IEnumerator SetActiveCoroutine(bool isActive)
	{
		if (IsInitialize == false)
		{
			yield return new WaitUntil(() => IsInitialize);
		}

		if (isActive == true)
        {
			detail_.Animator.In();
			yield return new WaitWhile(() => detail_.Animator.IsName(0, "Show") == false);	
		}
        else
        {
			detail_.Animator.Out();
			yield return new WaitWhile(() => detail_.Animator.IsName(0, "Hide") == false);
			// Turned off only after the Hide state is reached.
			enabled = false;
		}

		yield return null;
	}

	/// <summary>
	/// データ登録
	/// </summary>
	public void SetYaorozuData(MenuCharacterData characterData)
	{
		// Keeps the current mode, so SetMode is not called.
		SetYaorozuData(characterData, modeId_);
	}
	
	/// <summary>
	/// 所持キャラのデータを設定
	/// </summary>
	public void SetOwnsYaorozuData(int yaorozuId, Mode modeId)
	{
		var user = LoadUserData.User;
		// An id that is not in the owned list leaves the screen unchanged.
		MenuCharacterData menuCharacterData = user.YaorozuList.GetItemOrDefault(yaorozuId);
		if (menuCharacterData == null) return;
		SetYaorozuData(menuCharacterData, modeId);
	}

	/// <summary>
	/// データ登録
	/// </summary>
	public void SetYaorozuData(MenuCharacterData characterData, Mode modeId)
	{
		// A null character is ignored.
		if (characterData == null) return;
		
		// モード更新
		if (modeId_ != modeId)
		{
			// SetMode runs only when the mode actually differs.
			SetMode(modeId);
		}

		characterData_ = characterData;
        // True makes MenuYaorozuEquipment match slots against owned equipment by unique id. In
        // Simple mode, slots are wrapped directly from the character's status.
        bool isIllegalCheck = (modeId_ != Mode.Simple);
        yaorozuEquip_.SetYaorozuData(characterData_.Data, isIllegalCheck);
        detailOpen_.Close();
        equipCtrl_.Close();
        // yaorozuEquip_.YaorozuData is characterData_.Data, so the equipment panel and the detail
        // view share one object.
        equipCtrl_.Setup(yaorozuEquip_.YaorozuData);

        enhanceCtrl_.MakeEnhanceList(detail_.RootObject.transform, characterData_.Data);
        enhanceCtrl_.SetEnhanceButtonInfo();

		characterVoice_.Setup(characterData_.Data.MasterId);

        // The old image is cleared now. The coroutine below redraws it once initialization is
        // done.
        if (detailSet_ != null) detailSet_.ClearCharacterImage();

		// A new MenuCoroutineComponent is added on each call to run the deferred setup.
		MenuCoroutineComponent component = gameObject.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(SetYaorozuDataCoroutine));
	}

	/// <summary>
	/// データ登録
	/// </summary>
	private IEnumerator SetYaorozuDataCoroutine()
	{
		if (IsInitialize == false)
		{
			yield return new WaitUntil(() => IsInitialize);
		}

        // Simple mode passes false so detailSet_ skips its menu setup.
        bool isMenuSet = (modeId_ != Mode.Simple);
		detailSet_.Setup(characterData_, isMenuSet);

        const string onTrig = "On";
        const string offTrig = "Off";
        favorite_.IsOn = characterData_.Favorite;
        // Resets the opposite trigger and sets the matching one, so the animator settles to the
        // saved state. For example, Favorite true resets "Off" and sets "On".
        favorite_.IsOnAnimator.ResetTrigger(characterData_.Favorite == false ? onTrig : offTrig);
        favorite_.IsOnAnimator.SetTrigger(characterData_.Favorite == true ? onTrig : offTrig);
        
		yield return null;
	}

	/// <summary>
	/// お気に入り切り替わったときの通知処理のコールバック
	/// </summary>
	private void FavoriteToggleCallback (bool isTrue) 
	{
		// Toggles fired before any character is set are ignored.
		if (characterData_ == null) return;
		
		// Saves only when the value really changed, so setting the toggle to its current value
		// writes nothing.
		bool isChange = (characterData_.Favorite != isTrue);
		characterData_.Favorite = isTrue;
		if (isChange)
		{
			Singleton<MenuLocalDataUtility>.Instance.NeedUpdate();
			Singleton<MenuLocalDataUtility>.Instance.Save();
		}
	}

	/// <summary>
	/// 詳細画面内をタップした場合の処理
	/// </summary>
	private void ClickEventCallback()
	{
		// Closes both panels. Used both for taps on the screen and for taps on the character
		// image.
		detailOpen_.Close();
		equipCtrl_.Close();
	}

	/// <summary>
	/// 装備変更処理
	/// </summary>
	private IEnumerator EquipChangeCoroutine()
	{
		// 内部でソートしているときは待機
		yield return new WaitWhile(() => modification_.IsItemSorting == true);

		// The modification screen gets the shared yaorozuEquip_, so its edits change the character
		// shown here.
		modification_.Create(yaorozuEquip_, modeId_);
		modification_.Animator.In();
		yield return SetActiveCoroutine(false);
		
        // 装備変更画面から離れるまで
        yield return new WaitUntil(() => modification_.IsClose == true);

		// チュートリアル処理
		if (modeId_ == Mode.Tutorial)
		{
			// In tutorial mode, once equipment is changed, the arrow moves to the back button, the
			// sequence becomes Complete and back is unlocked.
			MenuTutorialArrow tutorialArrow = tutorialCtrl_.TutorialArrow;
			if (tutorialArrow.IsCreate)
			{
				RectTransform target = backBtn_.transform as RectTransform;
				// The offset is half the button height above its pivot. For example, a height of
				// 80 gives y = 40.
				tutorialArrow.Show(target, new Vector3(0.0f, target.sizeDelta.y * 0.5f, 0.0f));

				equipCtrl_.SetTutorialSequence(MenuYaorozuDetailTutorialControl.Sequence.Complete);
				backBtn_.interactable = true;
			}
		}

		// Must be re-enabled before showing again, because hiding disabled the component.
		enabled = true;
		yield return SetActiveCoroutine(true);
		modification_.Animator.Out();
		// The modification layout is destroyed only after its Hide state is reached. The character
		// is then set again so the edited equipment is redrawn.
		yield return new WaitUntil(() => modification_.Animator.IsName(0, "Hide"));
		modification_.Destroy();

		// 変更したデータの反映
		SetYaorozuData(characterData_);
	}

    /// <summary>
    /// 利用可能な強化リスト表示するか検査処理
    /// </summary>
    private bool ShowReadyEnhanceListCallback()
    {
        // Refuses to open the list while either panel is open. Otherwise it locks both panels
        // until the finish callback.
        if (detailOpen_.IsOpen) return false;
        if (equipCtrl_.IsOpen) return false;

        detailOpen_.SetOpenEnable(false);
        equipCtrl_.SetOpenEnable(false);
        return true;
    }

    /// <summary>
    /// 利用可能な強化リスト表示し終わったか通知処理
    /// </summary>
    private void ShowFinishEnhanceListCallback()
    {
        YaorozuData yaorozuData = characterData_.Data;
        // Extended status is recalculated before the status, special, skill and ability views are
        // redrawn.
        yaorozuData.BindExtendStatus();
        detailSet_.SetStatusInfo(yaorozuData);
        detailSet_.SetSpecialInfo(yaorozuData);
        detailSet_.SetSkillInfo(yaorozuData);
        detailSet_.SetAbilityInfo(yaorozuData);
        // Both panels can open again once the list finishes showing.
        detailOpen_.SetOpenEnable(true);
        equipCtrl_.SetOpenEnable(true);
    }

	/// <summary>
	/// モード設定
	/// </summary>
	public void SetMode(Mode modeId)
	{
		modeId_ = modeId;

        // The favorite toggle is visible only in Default mode.
        favorite_.Toggle.gameObject.SetActive(Mode.Default == modeId);

		// 各種制御にモード設定
        equipCtrl_.SetMode(modeId);
        enhanceCtrl_.SetMode(modeId);
        detailOpen_.SetMode(modeId);

		// 詳細ボタン
        reportBtn_.interactable = (Mode.Tutorial != modeId);

		// チュートリアル
		tutorialCtrl_.SetMode(modeId);

		// This check depends on the player's progress, not on modeId. While progress is at
		// TutorialQuest and the arrow exists, the arrow points at the Equip text and back stays
		// locked.
		if (LoadUserData.User.PlayerDoneCondition == MenuProperty.PlayerDone.TutorialQuest)
		{
			MenuTutorialArrow tutorialArrow = tutorialCtrl_.TutorialArrow;
			if (tutorialArrow.IsCreate)
			{
				Transform target = detail_.RootObject.transform.Find("Equip");
				// The arrow offset is TextEquip's local position inside Equip.
				tutorialArrow.Show(target, target.Find("TextEquip").localPosition);

				backBtn_.interactable = false;
				equipCtrl_.SetTutorialSequence(MenuYaorozuDetailTutorialControl.Sequence.Modification);
			}
		}
	}

	/// <summary>
	/// チュートリアル完了時通知登録
	/// </summary>
	public void RegisterFinishTutorialAction(Action action)
	{
		// The action is passed straight to the tutorial controller.
		tutorialCtrl_.RegisterFinishAction(action);
	}

	/// <summary>
	/// キャラクター画像押下時処理
	/// </summary>
	private void ClickCharacterImageCallback()
	{
		// キャラクター画像ボタン押下時ボタンボイス再生
		characterVoice_.CallVoice();

		// Plays the character's voice, then closes both panels just like a tap on the screen.
		ClickEventCallback();
	}
}
