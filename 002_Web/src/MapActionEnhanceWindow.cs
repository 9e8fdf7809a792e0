/*
 * Runs a coroutine-driven enhancement window for a map action point. The player picks a character
 * from a list, reviews a recipe of materials and zenny, confirms, watches an enhancement animation
 * and sees a result screen, then returns to the list until they cancel. Start builds the table of
 * sequence coroutines and instantiates the list, recipe and result views, so it must have run
 * before OpenEnhanceWindow is started. OpenEnhanceWindow loops over whichever coroutine sequence_
 * selects, and each sequence sets sequence_ for the next pass. The apply and cancel buttons feed
 * OnClickEvent, which sets the flags the sequences wait on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MapActionEnhanceWindow : MonoBehaviour
{
	private CachedComponentFinder<Transform> cachedCommonWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowCommonStoreWindow");
	/// <summary>
	/// Most lookups below resolve relative to this transform, so it has to be found before any of
	/// them can succeed.
	/// </summary>
	private Transform CommonWindow
	{
		get { return this.cachedCommonWindow_.GetComponent(this.transform); }
	}

	private CachedComponentFinder<Animator> cachedCommonWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	private Animator CommonWindowAnimator
	{
		get { return this.cachedCommonWindowAnimator_.GetComponent(this.CommonWindow); }
	}

	private CachedComponentFinder<Transform> cachedCommonWindowContents_ = new CachedComponentFinder<Transform>("PosContents");
	private Transform CommonWindowContents
	{
		get { return this.cachedCommonWindowContents_.GetComponent(this.CommonWindow); }
	}

	private CachedComponentFinder<Button> cachedCommonWindowApplyButton_ = new CachedComponentFinder<Button>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
	private Button CommonWindowApplyButton
	{
		get { return this.cachedCommonWindowApplyButton_.GetComponent(this.CommonWindow); }
	}

	private CachedComponentFinder<TextMeshProUGUI> cachedCommonWindowApplyButtonText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
	private TextMeshProUGUI CommonWindowApplyButtonText
	{
		// The label is searched for among the apply button's children, so it depends on
		// CommonWindowApplyButton resolving first.
		get { return this.cachedCommonWindowApplyButtonText_.GetComponentInChildren(this.CommonWindowApplyButton.transform); }
	}

	private CachedComponentFinder<ExButton> cachedCommonWindowCancelButton_ = new CachedComponentFinder<ExButton>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel");
	private ExButton CommonWindowCancelButton
	{
		get { return this.cachedCommonWindowCancelButton_.GetComponent(this.CommonWindow); }
	}

	private CachedComponentFinder<TextMeshProUGUI> cachedCommonWindowCancelButtonText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
	private TextMeshProUGUI CommonWindowCancelButtonText
	{
		get { return this.cachedCommonWindowCancelButtonText_.GetComponentInChildren(this.CommonWindowCancelButton.transform); }
	}

	private CachedComponentFinder<Animator> cachedCommonWindowMonitorAnimator_ = new CachedComponentFinder<Animator>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow");
	private Animator CommonWindowMonitorAnimator
	{
		get { return this.cachedCommonWindowMonitorAnimator_.GetComponent(this.CommonWindow); }
	}

	private CachedComponentFinder<TextMeshProUGUI> cachedCommonWindowSelectText_ = new CachedComponentFinder<TextMeshProUGUI>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow/TextArea/TextMonitorWindow");
	private TextMeshProUGUI CommonWindowSelectText
	{
		// Unlike most neighbours, this uses a children search starting from the given path under
		// CommonWindow.
		get { return this.cachedCommonWindowSelectText_.GetComponentInChildren(this.CommonWindow); }
	}

	private CachedComponentFinder<Image> messageChaIcon_ = new CachedComponentFinder<Image>("PosMonitorWindow00/MonitorWindowLeft/MonitorWindow/ChaIcon/Icon");
	private Image MessageChaIcon
	{
		get { return this.messageChaIcon_.GetComponent(this.CommonWindow); }
	}

	[SerializeField]
	private Tapguard tapGuard_;

	private delegate IEnumerator SequenceFunc();
	/// <summary>
	/// Indexed by casting eSequence to int, so its order must match the enum declaration entry for
	/// entry.
	/// </summary>
	private SequenceFunc[] sequenceFuncTbl_;

	// 最大情報取得リスト
	public const int maxEnhanceListCount_ = 10;

	private readonly CachedGameObject EnhanceCharaSelectPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowEnhanceCharaSelect");
	private readonly CachedGameObject EnhanceCharaRecipePrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowEnhanceRecipe");
	private readonly CachedGameObject EnhanceCharaEnhanceAnimPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowPerformanceEnhance");
	private readonly CachedGameObject EnhanceCharaEnhanceResultAnimPrefab = new CachedGameObject("UI/Map/ActionPoint/ActionPointWindowEnhanceResult");
	private readonly CachedGameObject EnhanceCharaEnhanceResultPrefab = new CachedGameObject("UI/Yaorozu/Compound/MaterialCompoundWindow");

	// メニューシーケンス定義
	enum eSequence
	{
		EnhanceCharaSlectInit,
		EnhanceCharaSlect,
		EnhanceCharaRecipe,
		EnhanceCharaEnahnceAnim,
		EnhanceCharaEnahnceResult,

		End,
	}

	// 最初に決められるシーケンス
	eSequence sequence_;
	bool isEnd_;
	/// <summary>
	/// Set by the character list callback; OnClickEvent never sets it, so the select sequences stop
	/// waiting either on this or on isEnd_.
	/// </summary>
	bool isCharaSlectEvent_;
	/// <summary>
	/// Set only by OnClickEvent while in the recipe sequence, and reset by SequenceCharacterRecipe
	/// itself rather than by InitializeValue.
	/// </summary>
	bool isCharaEvent_;
	/// <summary>
	/// Holds which button was pressed last: true for apply, false for cancel.
	/// </summary>
	bool clickResult_;
	QuestCharacterData selectYaorozu_;
	EnhanceData selectEnhance_;

	MapActionEnhanceCharaSelectList charList_;
	MapActionEnhanceRecipe charRecipe_;
	MapActionEnhanceResult charResult_;
	GameObject enhanceAnimObject_;
	Animator enhanceAnim_;

	MapActionEnhanceMasterData masterData_;
	int actionpointID_;
	int actionpointUniqID_;

	Action solve_;
	Action showHeader_;

	MapActionEnhanceSeController seControl_;

	void Start()
	{
		this.sequenceFuncTbl_ = new SequenceFunc[]
		{
			SequenceCharacterSelectInit,
			SequenceCharacterSelect,
			SequenceCharacterRecipe,
			SequenceCharacterEnahnceAnime,
			SequenceCharacterEnahnceResult,
			null,
		};

		InitializeValue();

		// The list and recipe views live inside the contents area, while the result view is placed
		// two levels above it, outside that area.
		charList_ = new MapActionEnhanceCharaSelectList(Instantiate(EnhanceCharaSelectPrefab.I, this.CommonWindowContents,false));
		charRecipe_ = new MapActionEnhanceRecipe(Instantiate(EnhanceCharaRecipePrefab.I,this.CommonWindowContents,false));
		charResult_ = new MapActionEnhanceResult(Instantiate(EnhanceCharaEnhanceResultPrefab.I,this.CommonWindowContents.parent.parent,false));
		charRecipe_.SetActive(false);
		charResult_.SetActive(false);

		// Both buttons route into OnClickEvent, which interprets the press according to the
		// current sequence_.
		CommonWindowApplyButton.onClick.AddListener(() => { OnClickEvent(true); });
		CommonWindowCancelButton.onClick.AddListener(() => { OnClickEvent(false); });
	}

	void Update()
	{
		// なんかいいかんじにうごいてほしい
		if(Input.anyKeyDown)
		{
			if(enhanceAnim_!=null)
			{
				// Any key press while an enhancement animator exists fast-forwards it;
				// SequenceCharacterEnahnceAnime restores speed 1 once the clip is done.
				enhanceAnim_.speed = 1000.0f;
			}
		}
	}

	// フラグ初期化
	void InitializeValue()
	{
		// isCharaEvent_ is left alone here; the recipe sequence clears it on entry.
		isEnd_ = false;
		isCharaSlectEvent_ = false;
		clickResult_ = false;
		selectYaorozu_ = null;
		selectEnhance_ = null;
	}

	// キャラクター選択ボタン判定
	void SelectChara()
	{
		isCharaSlectEvent_ = true;
	}

	// キャラクター選択情報を保存
	void SaveSelectChara()
	{
		// Both values come from the list's current selection, so this is called only after the
		// select callback has fired.
		selectYaorozu_ = charList_.GetSelectCharaData();
		selectEnhance_ = charList_.GetSelectCharaEnhanceData();
	}

	// 非表示
	void DeactiveAll()
	{
		charList_.SetActive(false);
		charRecipe_.SetActive(false);
		charResult_.SetActive(false);
	}

	void UseEnhanceMaterialItem(int itemID,int useCount)
	{
		// An item ID of 0 marks an unused recipe slot, so nothing is deducted for it; otherwise
		// the count is added as a negative amount.
		if(itemID != 0)
		{
			LoadUserData.User.AddMaterial(itemID,-useCount);
		}
	}
	/* ========================================
	 * method	: OpenEnhanceWindow
	 * brief	: 畑ウィンドウの初期化処理
	 * return	: 無し
	 * param	: 地図上アクションポイントマスターデータ
	 *            地図上アクションポイントID
	 *            地図上アクションポイントユニークID
	 *            決定時のデリゲート
	 * ======================================== */
	public IEnumerator OpenEnhanceWindow(MapActionEnhanceMasterData enhanceData, int actionPointId, int actionPointUniqueId, Action onEnhance, Action showHeader)
	{
		// All of these are kept in fields because the sequence coroutines read them later, the ID
		// and master data when building the web request.
		masterData_      = enhanceData;
		actionpointID_   = actionPointId;
		actionpointUniqID_ = actionPointUniqueId;
		solve_           = onEnhance;
		showHeader_      = showHeader;

		InitializeValue();

		/* -----伽羅用埋め込み処理ここから----- */
		sequence_ = eSequence.EnhanceCharaSlectInit;
		// If the icon fails to load, the sprite already on the image is kept.
		Sprite icon = ResourceLoader.Load<Sprite>(MapActionEnhanceImpl.GetEnhanceCharaId(),ResourceLoader.DataFolder.ChaIcon);
		if(icon!=null)
		{
			MessageChaIcon.sprite = icon;
		}
		/* ----- 伽羅用埋め込み処理ここまで ----- */

		yield return CommonWindowMonitorAnimator.PlayUpdate("In");

		// Each pass runs the coroutine for the current sequence_; the loop ends only when isEnd_
		// becomes true, which happens when cancel is pressed during a character-select sequence.
		while (!isEnd_)
		{
			if(sequenceFuncTbl_[(int)sequence_]!=null)
			{
				yield return sequenceFuncTbl_[(int)sequence_]();
			}
		}

		/* -----伽羅用埋め込み処理ここから----- */
		IEnumerator routine = this.CommonWindowAnimator.PlayUpdate( "Out");
		// The window plays its exit animation before the action header is hidden.
		yield return routine;
		/* ----- 伽羅用埋め込み処理ここまで ----- */

		// 非表示
		SingletonBehaviour<MapHud>.Instance.HideActionHeader();
	}

	/* ========================================
	 * method	: SequenceCharacterSelectInit
	 * brief	: 伽羅畑メニュー　キャラクター選択初回初期化時
	 * return	: 無し
	 * param	: 無し
	 * ======================================== */
	public IEnumerator SequenceCharacterSelectInit()
	{
		// フラグなど初期化
		InitializeValue();

		// 選択ボタン初期化
		SelectButtonCharacterSelect();

		// 画面初期化
		DeactiveAll();
		// Only this variant sets the prompt text and plays the window's In animation; the plain
		// select sequence skips both.
		charList_.SetActive(true);

		CommonWindowSelectText.text = MixedTextMasterData.GetValue("MapEnhanceCharacterSelect");

		if (showHeader_ != null)
		{
			showHeader_();
		}

		// キャラクターリスト作成
		charList_.ShowCharList(() =>{ SelectChara(); });
		
		/* -----伽羅用埋め込み処理ここから----- */
		yield return CommonWindowAnimator.PlayUpdate("In");
		/* ----- 伽羅用埋め込み処理ここまで ----- */
		// コルーチン終了
		yield return new WaitWhile(() => (!isEnd_ && !isCharaSlectEvent_));

		// The wait also ends when cancel sets isEnd_, in which case nothing is saved and
		// selectYaorozu_ stays null.
		if(isCharaSlectEvent_)
		{
			// 選択したキャラと畑を保存
			SaveSelectChara();
		}

		// コルーチン終了後、移動シーケンス
		if(selectYaorozu_ != null)
		{
			sequence_ = eSequence.EnhanceCharaRecipe;
		}
		else
		{
			// Falls back to the plain select sequence so the In animation is not replayed on later
			// passes; with isEnd_ set, the outer loop exits anyway.
			sequence_ = eSequence.EnhanceCharaSlect;
		}
	}

	/* ========================================
	 * method	: SequenceCharacterSelect
	 * brief	: 伽羅畑メニュー　キャラクター選択
	 * return	: 無し
	 * param	: 無し
	 * ======================================== */
	public IEnumerator SequenceCharacterSelect()
	{
		// フラグなど初期化
		InitializeValue();

		// 選択ボタン初期化
		SelectButtonCharacterSelect();

		// 画面初期化
		DeactiveAll();
		charList_.SetActive(true);
		if (showHeader_ != null)
		{
			showHeader_();
		}
		// キャラクターリスト作成
		charList_.ShowCharList(() =>{ SelectChara(); });
		
		// コルーチン終了
		yield return new WaitWhile(() => (!isEnd_ && !isCharaSlectEvent_));

		if(isCharaSlectEvent_)
		{
			// 選択したキャラと畑を保存
			SaveSelectChara();
		}

		// コルーチン終了後、移動シーケンス
		if(selectYaorozu_ != null)
		{
			// When nothing was selected, sequence_ is left unchanged and the outer loop either
			// ends on isEnd_ or repeats this sequence.
			sequence_ = eSequence.EnhanceCharaRecipe;
		}
	}
	
	/* ========================================
	 * method	: SequenceCharacterRecipe
	 * brief	: 伽羅畑メニュー　キャラクター畑決定
	 * return	: 無し
	 * param	: 無し
	 * ======================================== */
	 public IEnumerator SequenceCharacterRecipe()
	{
		isCharaEvent_ = false;

		DeactiveAll();
		charRecipe_.SetActive(true);
		SelectButtonCharacterRecipe();
		charRecipe_.ShowCharaRecipe(selectYaorozu_,selectEnhance_);
		// Apply is only clickable when the recipe reports the enhancement as possible.
		CommonWindowApplyButton.interactable = charRecipe_.IsEnableEnhance();

		// コルーチン終了
		yield return new WaitWhile(() => !isCharaEvent_);

		// Read before branching because both the request and the local rank update need it.
		YaorozuData chaData = selectYaorozu_.CharaData;

		// The enhancement is only sent when the press was apply and the recipe still allows it; an
		// apply press that fails this check leaves sequence_ on the recipe, so the loop shows it
		// again.
		if(isCharaEvent_ && clickResult_ && charRecipe_.IsEnableEnhance())
		{
			// Without an available MapBody, int.MaxValue is sent as the keycode.
			int keycode = MapBody.Available ? SingletonBehaviour<MapBody>.Instance.Cache.GetActionKeyCode() : int.MaxValue;
			Web.RequestQuestActionEnhance request = new Web.RequestQuestActionEnhance
			{
				quest_id = MapBody.GetQuestID(),
				action_point_id = this.actionpointID_,
				action_point_keycode = keycode,
				earth_treasure_id = masterData_.id_,
				target_yaorozu_id = chaData.MasterId,
				target_rank = selectEnhance_.MasterData.rank_
			};
			yield return SingletonBehaviour<MapBody>.Instance.ActionWebRequester.RequestEnhance(actionpointUniqID_, request, r => { });
			// Local materials, zenny and rank are changed only after the server call succeeds; on
			// error sequence_ stays on the recipe and the loop re-runs it.
			if (!SingletonBehaviour<MapBody>.Instance.ActionWebRequester.LastRequestError)
			{
				// アイテム数減らす
				UseEnhanceMaterialItem(selectEnhance_.MasterData.materialId1_,selectEnhance_.MasterData.needCount1_);
				UseEnhanceMaterialItem(selectEnhance_.MasterData.materialId2_,selectEnhance_.MasterData.needCount2_);
				UseEnhanceMaterialItem(selectEnhance_.MasterData.materialId3_,selectEnhance_.MasterData.needCount3_);
				UseEnhanceMaterialItem(selectEnhance_.MasterData.materialId4_,selectEnhance_.MasterData.needCount4_);
				UseEnhanceMaterialItem(selectEnhance_.MasterData.materialId5_,selectEnhance_.MasterData.needCount5_);
				// ゼニー減らす
				LoadUserData.Player.Zenny -= selectEnhance_.MasterData.zenny_;
				// 畑カウントプラス
				chaData.SetRank(chaData.EnhancedRank + 1);

				sequence_ = eSequence.EnhanceCharaEnahnceAnim;
				// The caller's onEnhance delegate runs after the local data has been updated.
				if(solve_!=null)
				{
					solve_();
				}
			}
		}
		else if(isCharaEvent_ && !clickResult_)
		{
			// Waits a frame, pushes the cancel button's animator to speed 1000 to finish its press
			// animation at once, and waits another frame; OnClickEvent puts the speed back to 1 on
			// the next click.
			yield return null;
			Animator a = this.CommonWindowCancelButton.GetComponent<Animator>();
			a.speed = 1000.0f;
			yield return null;

			sequence_ = eSequence.EnhanceCharaSlect;
		}
	}
	
	/* ========================================
	 * method	: SequenceCharacterEnahnceAnime
	 * brief	: 伽羅畑アニメーション再生
	 * return	: 無し
	 * param	: 無し
	 * ======================================== */
	public IEnumerator SequenceCharacterEnahnceAnime()
	{
		// The header is hidden here; the select sequences show it again through showHeader_.
		SingletonBehaviour<MapHud>.Instance.HideActionHeader();
		DeactiveAll();

		// 前回のアニメーションオブジェクト削除
		if(enhanceAnimObject_!=null)
		{
			// Clears any animation object left from an earlier run before a new one is created.
			GameObject.Destroy(enhanceAnimObject_);
			enhanceAnimObject_ = null;
		}
	
		//アニメーションオブジェクト作成
		enhanceAnimObject_ = GameObject.Instantiate(EnhanceCharaEnhanceAnimPrefab.I,CommonWindow.parent,false);

		// アニメーションセッティング
		CachedComponentFinder<Animator> a = new CachedComponentFinder<Animator>(string.Empty);
		// Stored in a field so Update can speed it up on a key press.
		enhanceAnim_ = a.GetComponent(enhanceAnimObject_.transform);

		// 伽羅画像を設定
		Sprite sprite = ResourceLoader.Load<Sprite>(selectYaorozu_.CharaData.CharaMasterData.id_,ResourceLoader.DataFolder.ChaImage);
		Transform imageObject = enhanceAnimObject_.transform.Find("OriginYaorozu/PosIllustrationCommon/IllustrationCommon");
		Image image = imageObject.GetComponentInChildren<Image>();
		image.sprite = sprite;

		// 畑画像切り替え
		MenuGetItemAnimationEvent animEv = enhanceAnimObject_.GetComponent<MenuGetItemAnimationEvent>();
		// Must run after enhanceAnimObject_ is assigned, since it searches that object for the
		// item slots.
		SetupItemIconAndSe(animEv);

		// 伽羅畑画面を消す
		yield return CommonWindowAnimator.PlayUpdate( "Out");

		// Waits for whatever state the new object starts in before the GreatSuccess state is
		// requested.
		yield return enhanceAnim_.WaitForCurrentAnimation();


		// Enhanceアニメーション
		yield return AnimRequestAndWait(enhanceAnim_,"GreatSuccess");

		// Undoes any fast-forward Update applied, since the field is about to be cleared anyway.
		enhanceAnim_.speed = 1.0f;

		// アニメーションオブジェクトを削除
		if(enhanceAnimObject_!=null)
		{
			enhanceAnim_ = null;
			GameObject.Destroy(enhanceAnimObject_);
			enhanceAnimObject_ = null;
		}

		sequence_ = eSequence.EnhanceCharaEnahnceResult;
	}

	/* ========================================
	 * method	: SequenceCharacterEnahnceResult
	 * brief	: 伽羅畑アニメーション結果画面表示
	 * return	: 無し
	 * param	: 無し
	 * ======================================== */
	public IEnumerator SequenceCharacterEnahnceResult()
	{
		// The result animation object is created here and destroyed at the end, so it only lives
		// while the result screen is shown.
		enhanceAnimObject_ = GameObject.Instantiate(EnhanceCharaEnhanceResultAnimPrefab.I,CommonWindow.parent,false);

		DeactiveAll();
		charResult_.SetActive(true);
		// 伽羅相性表示
		yield return charResult_.ShowCharaEnhanceResult(selectYaorozu_.CharaData,selectEnhance_);

		// The result stays up until the left mouse button is pressed.
		yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
		
		// 伽羅相性非表示
		yield return charResult_.CloseCharaEnhanceResult();

		// Refreshes the character's derived status and, when the map is valid, its abilities, so
		// the new rank takes effect in the quest.
		this.selectYaorozu_.CharaData.BindExtendStatus();
		if (SingletonBehaviour<MapBody>.IsValid)
		{
			QuestGameData gameData = SingletonBehaviour<MapBody>.Instance.GameData;
			gameData.AbilityController.ReloadAbility(this.selectYaorozu_, gameData);
		}
		this.CommonWindowMonitorAnimator.Play("In", 0, 0.0f);
		// Both animators restart their In state from time 0, bringing the window back for the next
		// character selection.
		this.CommonWindowAnimator.Play("In", 0, 0.0f);

		// アニメーションオブジェクトを削除
		if(enhanceAnimObject_!=null)
		{
			GameObject.Destroy(enhanceAnimObject_);
			enhanceAnimObject_ = null;
		}
	
		// Returns to the plain select sequence rather than ending, so several characters can be
		// enhanced in one visit.
		sequence_ = eSequence.EnhanceCharaSlect;
	}

	public IEnumerator AnimRequestAndWait(Animator anim, string state)
	{
		anim.gameObject.SetActive(true);

		anim.Play(state,0,0.0f);

		// Waits one frame so the requested state is current before its normalizedTime is read.
		yield return null;

		// Ends when the clip reaches its end or the left mouse button is released, so a click
		// skips the rest.
		yield return new WaitUntil(() => (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f || Input.GetMouseButtonUp(0)));
	}

	private void SetupItemIconAndSe(MenuGetItemAnimationEvent animEvent)
	{
		Transform item = enhanceAnimObject_.transform.Find("Item");
		// Slot i shows the recipe's material i: the first two sit in the top row and the other
		// three in the bottom row.
		string[] activeTargetName = {
			"ItemTop/CompoundYaorozu00",
			"ItemTop/CompoundYaorozu01",
			"ItemBottom/CompoundYaorozu02",
			"ItemBottom/CompoundYaorozu03",
			"ItemBottom/CompoundYaorozu04",
		};
		int materialCnt = 0;
		for (int i = 0; i < activeTargetName.Length; ++i) {
			Transform targetTransform = item.Find(activeTargetName[i]);
			// Slots are filled by position, so an empty slot between two used ones is hidden while
			// the later one stays visible.
			int material_id = charRecipe_.GetEnhanceMaterialItemID(i);
			if (material_id != 0) {
				++materialCnt;
				targetTransform.gameObject.SetActive(true);
				ItemData itemData = ItemData.LoadItem(ItemType.Material, material_id);
				Image item_image = targetTransform.Find("Material/MaterialIcon").GetComponent<Image>();
				item_image.sprite = itemData.Icon;
			}
			else {
				targetTransform.gameObject.SetActive(false);
			}
		}
		Transform topTransform = item.Find("ItemTop");
		Transform bottomTransform = item.Find("ItemBottom");
		// The bottom row shows only when the materials outnumber the top row's children; if
		// ItemTop holds just the two slots listed, three materials give 3 > 2 and the bottom row
		// appears.
		bottomTransform.gameObject.SetActive(materialCnt > topTransform.childCount);
		// The sound controller receives the used-material count and the total slot count (5), and
		// its action is hooked to the animation event component.
		seControl_ = new MapActionEnhanceSeController(materialCnt, activeTargetName.Length);
		animEvent.RegisteredAction = seControl_.Action;
	}

	private void SelectButtonCharacterSelect()
	{
		SelectButton(null,"キャンセル");
	}
	
	private void SelectButtonCharacterRecipe()
	{
		SelectButton("解放する","キャンセル");
	}

	// 畑ウィンドウ　ボタン状態設定
	private void SelectButton(string applyText,string cancelText)
	{
		// A null or empty label hides that button's parent layout item; the select screen passes
		// null for apply, so only cancel is shown there.
		this.CommonWindowApplyButton.transform.parent.gameObject.SetActive(!applyText.IsNullOrEmpty());
		this.CommonWindowCancelButton.transform.parent.gameObject.SetActive(!cancelText.IsNullOrEmpty());

		this.CommonWindowApplyButtonText.text = applyText;
		this.CommonWindowCancelButtonText.text = cancelText;
	}
	
	private void OnClickEvent(bool isYes)
	{
		// During either select sequence, cancel sets isEnd_ and ends the outer loop, while apply
		// sets it back to false.
		if(sequence_ == eSequence.EnhanceCharaSlect || sequence_ == eSequence.EnhanceCharaSlectInit)
		{
			isEnd_ = !isYes;
		}
		else if(sequence_ == eSequence.EnhanceCharaRecipe)
		{
			// In the recipe sequence any press releases its wait, and clickResult_ then tells
			// which button it was.
			isCharaEvent_ = true;
		}
		clickResult_ = isYes;
		// なんかいいかんじにうごいてほしい
		{
			Animator a = this.CommonWindowCancelButton.GetComponent<Animator>();
			// Restores normal speed after the recipe sequence's cancel path sped this animator up.
			a.speed = 1.0f;
		}
	}
}
