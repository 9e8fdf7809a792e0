/*
 * Builds and runs a helper (support character) selection panel. The constructor instantiates the
 * cached prefab, wires the sort/filter dialog and its header, and attaches a coroutine that fills
 * the list. The list holds either the single character the quest fixes or the player's helper list
 * in the saved sort order, with one clickable plate per entry. Callers show and hide the panel
 * with FadeIn, FadeOut or SetActive, then poll ResultId and SelectData. The first Select or Back
 * stays fixed until ClearResultId is called. Sorting and filtering reorder the plate list, while
 * the strongest-helper button sorts helperDataList_ separately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプクラス
/// </summary>
public class MenuHelperSelect
{
	/// <summary>
	/// アニメーターを持ったオブジェクト
	/// </summary>
	private MenuAnimatorObject animObject_ = null;

	/// <summary>
	/// マイルストーン
	/// </summary>
	private MenuSortFilterMilestone milestone_ = null;

	/// <summary>
	/// ヘルパー情報リストのレイアウトグループ
	/// </summary>
	private VerticalLayoutGroup layoutGrp_ = null;

	/// <summary>
	/// 再配置が必要か
	/// </summary>
	private bool isNeedRearray_ = false;

	/// <summary>
	/// ソートの種類
	/// </summary>
	private MenuProperty.SortType sortType_;

	/// <summary>
	/// ソート／フィルター ダイアログ
	/// </summary>
	private MenuSortFilterDialog<MenuHelperSortComponent, MenuHelperFilterComponent> sortFilter_ = null;

	/// <summary>
	/// ヘルパー情報リスト
	/// </summary>
	private List<MenuYaorozuInfo> helperYaorozuList_ = null;

	/// <summary>
	/// ヘルパー情報リスト
	/// </summary>
	private List<MenuHelperData> helperDataList_ = null;

	/// <summary>
	/// 現在表示している魔神情報
	/// </summary>
	private MenuYaorozuTableActiveItem activeItems_ = null;

	/// <summary>
	/// アクティブであるか
	/// </summary>
	private bool isActive_ = false;

	/// <summary>
	/// 選択されたヘルパー
	/// </summary>
	private MenuHelperData selectData_ = null;

	/// <summary>
	/// 終了結果
	/// </summary>
	public enum Result
	{
		None,	// 始まったばかり
		Select,	// 選択
		Back,	// キャンセルした
	}

	/// <summary>
	/// 選択処理の終了結果
	/// </summary>
	private Result resultId_ = Result.None;

	/// <summary>
	/// キャッシュしているオブジェクト
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/BattleHelp");

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="parent">親</param>
	public MenuHelperSelect(Transform parent)
	{
		// The Find paths below must match the prefab; a missing child makes Find return null and
		// the GetComponent call after it throw.
		animObject_ = new MenuAnimatorObject(parent, cacheObj_.I, "BattleHelp");
		var rootObject = animObject_.RootObject;
		var scrollTransform = rootObject.transform.Find("ScrollView/Viewport");
		var layoutTransform = scrollTransform.Find("HelpList");
		var milestoneTransform = scrollTransform.Find("Info");
		layoutGrp_ = layoutTransform.GetComponent<VerticalLayoutGroup>();

		milestone_ = new MenuSortFilterMilestone();
		milestone_.Initialize(parent, milestoneTransform, SortButtonCallback);
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleHelperSelect");
		// The sort type is restored from local data, and the dialog callback writes changes back
		// under the same key, so the choice carries over to the next time the panel opens.
		sortType_ = Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.HelperSelect);
		sortFilter_ = new MenuSortFilterDialog<MenuHelperSortComponent, MenuHelperFilterComponent>(
			parent,
			"HelperSortFilterDialog",
			sortType_,
			(type) =>
			{
				//ソート・フィルター設定を保存しておく
				Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.HelperSelect, type);
			}
		);

		//ソート画面閉じる際に呼び出す処理
		sortFilter_.RegisterExecuteFunc(Rearray);

		helperYaorozuList_ = new List<MenuYaorozuInfo>();
		helperDataList_ = new List<MenuHelperData>();
		activeItems_ = new MenuYaorozuTableActiveItem();
		selectData_ = null;
		isActive_ = false;
		// activeItems_ has just been created here, so the filter label shows its initial state
		// until the first Rearray.
		milestone_.SetSortFilter(
			MenuProperty.SortType2String(sortType_),
			MenuProperty.FilteringString(activeItems_.IsFiltering));

		var strongestBtn = scrollTransform.Find("BtnStrongestHelper").GetComponent<ExButton>();
		strongestBtn.onClick.AddListener(HighestHelperSelectCallback);

		// List building runs as a coroutine on the root object rather than inside the constructor,
		// because it has to yield a frame before fading in.
		var coroutineComponent = rootObject.AddComponent<MenuCoroutineComponent>();
		coroutineComponent.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
	}

	/// <summary>
	/// ヘルパーデータ
	/// </summary>
	public MenuHelperData SelectData { get { return selectData_; } }

	/// <summary>
	/// 結果
	/// </summary>
	public Result ResultId { get { return resultId_; } }

	/// <summary>
	/// コルーチン
	/// </summary>
	private IEnumerator SetupCoroutine()
	{
		MenuSpecifiedYaorozuData specifiedYaorozu = null;
		// DeliverObject is used only when it is a QuestSelect; any other parameter, or no
		// MenuManager, leads to the normal helper list.
		var inputParam = SingletonBehaviour<MenuManager>.Instance != null ? SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.QuestSelect : null;
		// A quest with a valid preset character id shows that character as the only choice instead
		// of the player's helpers.
		if (inputParam != null && inputParam.MasterData != null && UniqueMasterData.IsValidId(inputParam.MasterData.settedYaorozuMasterId_))
		{
			// Event quests use the saved difficulty; every other quest type builds the preset
			// character at Normal.
			var difficulty = inputParam.MasterData.type_ == QuestType.Event ? Singleton<LocalSaveData.Body>.Instance.questDifficulty_ : MenuQuestSelect.Difficulty.Normal;
			specifiedYaorozu = new MenuSpecifiedYaorozuData(inputParam.MasterData, difficulty);
		}

		if (specifiedYaorozu != null)
		{
			SetupSpecifiedHelper(specifiedYaorozu);
		}
		else
		{
			//サポートマジンを集める
			foreach (var item in Singleton<MenuLocalDataUtility>.Instance.GetHelperInfo())
			{
				helperDataList_.AddNotNull(MenuHelperData.Create(item));
			}

			//初の魔神情報
			var sortFunc = SortFunc(sortType_);
			// Uses the same comparator as Rearray, so the first layout already matches the saved
			// sort; ties fall back to ascending player unique id.
			helperDataList_.Sort((a, b) => { return sortFunc(a.CharacterData, b.CharacterData, a.PlayerUniqueId, b.PlayerUniqueId); });
			foreach (var item in helperDataList_)
			{
				// Helpers the player follows, or with a mutual relation, get the "FollowHelper"
				// plate; all other relations get "RandomHelper".
				bool isFollowHelper = item.Relation == MenuProperty.RelationType.FromMyselfToOther || item.Relation == MenuProperty.RelationType.EachOther;
				var plateName = isFollowHelper ? "FollowHelper" : "RandomHelper";

				SetupHelper(item, plateName);
			}
		}

		SetHeight();

		yield return null;	//HelperInfoPlateではInit()が遅れて呼ばれるので、一度待つ
		// With a MenuManager present the panel stays hidden here, and FadeIn is left to the
		// caller.
		if ((SingletonBehaviour<MenuManager>.Instance == null))
		{
			yield return FadeIn();
		}
	}

	/// <summary>
	/// 選択結果をクリアする
	/// </summary>
	public void ClearResultId()
	{
		// Both selection callbacks ignore input while resultId_ is not None, so this reset is
		// needed before the panel can accept another choice.
		resultId_ = Result.None;
	}

	/// <summary>
	/// 戻るボタンのコールバック
	/// </summary>
	private void BackButtonCallback()
	{
		//既に何か受け取ったのなら何もしない
		if (resultId_ != Result.None)
		{
			// The first result wins: a Back after a Select (or a second Back) leaves the stored
			// result unchanged.
			return;
		}

		resultId_ = Result.Back;
	}

	/// <summary>
	/// 魔神選択場所をタップされたときのコールバック
	/// </summary>
	/// <param name="data">魔神データ</param>
	private void HelperClickCallback(MenuHelperData data)
	{
		//既に何か受け取ったのなら何もしない
		if (resultId_ != Result.None)
		{
			return;
		}

		resultId_ = Result.Select;
		selectData_ = data;
		AudioManager.PlaySe("SOk", -1);
	}

	/// <summary>
	/// オン・オフ
	/// </summary>
	/// <param name="isActive">基本タップできる状態にするか</param>
	public void SetActive(bool isActive)
	{
		isActive_ = isActive;

		if (isActive)
		{
			// The back-button action is registered each time the panel is activated, not only once
			// in the constructor.
			MenuManager.RegisterBackButtonAction(BackButtonCallback);
			animObject_.Animator.In();
		}
		else
		{
			animObject_.Animator.Out();
			// Hiding the panel also closes the sort/filter dialog so it does not stay open over
			// the next screen.
			sortFilter_.SetActive(false);
		}

		if (milestone_ != null)
		{
			milestone_.SetActive(isActive);
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public IEnumerator FadeIn()
	{
		// milestone_ is assigned in the constructor, so in practice this wait finishes at once.
		yield return new WaitWhile(() => { return milestone_ == null; });
		SetActive(true);
		// Finishes once animator layer 0 reaches the "Show" state; FadeOut waits on "Hide" in the
		// same way.
		yield return new WaitUntil(() => { return animObject_.Animator.IsName(0, "Show"); });
	}

	/// <summary>
	/// 終了
	/// </summary>
	public IEnumerator FadeOut()
	{
		yield return new WaitWhile(() => { return milestone_ == null; });
		SetActive(false);
		yield return new WaitUntil(() => { return animObject_.Animator.IsName(0, "Hide"); });
	}

	/// <summary>
	/// クエストに指定されているデータを生成する
	/// </summary>
	private void SetupSpecifiedHelper(MenuSpecifiedYaorozuData yaorozuData)
	{
		var yaorozuMasterData = yaorozuData.CharacterData.Data.masterData_;
		// The preset helper is built with id 0 and the character's nickname, and it is added to
		// helperDataList_ so the strongest-helper button can also pick it.
		var specifiedData = new MenuHelperData(0, yaorozuMasterData.character_.nickName_, yaorozuData.CharacterData, true);
		helperDataList_.Add(specifiedData);
		SetupHelper(specifiedData, "SpecifiedHelper");
	}

	/// <summary>
	/// 生成する処理
	/// </summary>
	/// <param name="data">推奨魔神データ</param>
	/// <param name="plateName">プレート名</param>
	private void SetupHelper(MenuHelperData data, string plateName)
	{
		// The object name ends with the current plate count (for example, the third plate is
		// "FollowHelper2"), so every plate name is unique.
		var infoPlate = new MenuHelperInfoPlate(layoutGrp_.transform, plateName + helperYaorozuList_.Count);
		infoPlate.Setup(data, MenuYaorozuDetail.Mode.Simple);
		// The lambda captures this call's data, so each plate reports its own helper when tapped.
		infoPlate.RegisterClickAction(() => { HelperClickCallback(data); });

		// Each info pairs the character data with its player id for sorting and holds the plate
		// object, so Rearray and SetHeight can show, hide and measure it.
		var info = new MenuYaorozuInfo(infoPlate.Data.CharacterData, data.PlayerUniqueId);
		info.SetAttachObject(infoPlate.Object);
		helperYaorozuList_.Add(info);
	}

	/// <summary>
	/// ソートボタンのコールバック
	/// </summary>
	private void SortButtonCallback()
	{
		//終了したので、何もしない
		if (!isActive_)
		{
			// Taps on the sort button are ignored while the panel is inactive.
			return;
		}

		sortFilter_.RegisterExecuteFunc(Rearray);
		sortFilter_.SetActive(!sortFilter_.IsActive);
	}

	/// <summary>
	/// 魔神の再配置する
	/// </summary>
	private void Rearray()
	{
		// The casts rely on the dialog having been built with a helper sort and a character
		// filter; any other types would make these null.
		var sort = sortFilter_.Sort as MenuHelperSort;
		var filter = sortFilter_.Filter as MenuYaorozuFilter;

		//フィルターの状態を見て、ソートが必要だったか
		if (filter.IsChange() || sortType_ != sort.CurrentSort)
		{
			// A rearrange is needed when the filter changed or the dialog's sort differs from the
			// one last applied.
			isNeedRearray_ = true;
		}

		// Clearing the change flag means that closing the dialog again without edits returns
		// early.
		filter.ClearChange();

		if (!isNeedRearray_)
		{
			return;
		}

		isNeedRearray_ = false;
		sortType_ = sort.CurrentSort;

		{   //今は表示しているかわからないので非表示にしておく
			// Every plate is hidden first, so visibility afterwards is decided only by what
			// activeItems_ switches back on.
			helperYaorozuList_.ForEach((data) => { data.AttachObject.SetActive(false); });
		}

		//ソート処理を行う
		var sortFunc = SortFunc(sortType_);
		// Only the plate list is re-sorted; helperDataList_ keeps its own order.
		helperYaorozuList_.Sort((a, b) => { return sortFunc(a.CharacterData, b.CharacterData, a.PlayerUniqueId, b.PlayerUniqueId); });

		activeItems_.SetItems(helperYaorozuList_);
		activeItems_.ProcFilter(filter);
		activeItems_.SortBy();
		activeItems_.SetActive();

		// The height is recomputed after visibility changes because SetHeight skips hidden plates.
		SetHeight();
		milestone_.SetSortFilter(
			MenuProperty.SortType2String(sortType_),
			MenuProperty.FilteringString(activeItems_.IsFiltering));
	}

	/// <summary>
	/// 高さ設定
	/// </summary>
	private void SetHeight()
	{
		// Example: padding of 10 at top and bottom, spacing 5 and two visible 100-high plates give
		// 20 + 2 × 105 = 230. Spacing is added after every plate, including the last one.
		float height = layoutGrp_.padding.top + layoutGrp_.padding.bottom;
		foreach (var item in helperYaorozuList_)
		{
			if (!item.AttachObject.activeSelf)
			{
				continue;
			}

			var rect = item.AttachObject.transform as RectTransform;
			height += rect.rect.height + layoutGrp_.spacing;
		}

		var transform = layoutGrp_.transform as RectTransform;
		// Only the height is driven; an x value of 0 keeps the width set by the anchors.
		transform.sizeDelta = new Vector2(0.0f, height);
	}

	/// <summary>
	/// 最高のヘルパーを選択
	/// </summary>
	private MenuHelperData PickupHighestHelper()
	{
		MenuHelperData ret = null;
		if (helperDataList_.Count > 0)
		{
			// Sorts helperDataList_ in place by level (descending), then total equipment level
			// (descending), and takes the first entry. Remaining ties have no fixed order because
			// List.Sort is unstable.
			helperDataList_.Sort((a, b) =>
			{
				int result = 0;
				int aLevel = a.CharacterData.Data.Level;
				int bLevel = b.CharacterData.Data.Level;
				result = MenuProperty.Descending(aLevel, bLevel);
				if (result != 0)
				{
					return result;
				}

				// Example: equipment at level 3 with reinforce 1 and at level 5 with reinforce 0
				// totals 4 + 5 = 9.
				aLevel = GetTotalEquipmentLevel(a.CharacterData.Data);
				bLevel = GetTotalEquipmentLevel(b.CharacterData.Data);
				result = MenuProperty.Descending(aLevel, bLevel);

				return result;
			});

			ret = helperDataList_[0];
		}

		return ret;
	}

	/// <summary>
	/// 装備レベルを全部足す
	/// </summary>
	/// <param name="data">魔神データ</param>
	/// <returns>装備レベルのトータル</returns>
	private int GetTotalEquipmentLevel(YaorozuData data)
	{
		int totalLevel = 0;
		foreach (var item in data.EquipmentStatus)
		{
			// Empty equipment slots are null and add nothing to the total.
			if (item == null)
			{
				continue;
			}

			totalLevel += item.Level + item.ReinforceLevel;
		}

		return totalLevel;
	}

	/// <summary>
	/// 魔神強さNO.1のヘルパーを選出するボタンを押下した時のコールバック
	/// </summary>
	private void HighestHelperSelectCallback()
	{
		//終了したので、何もしない
		if (resultId_ != Result.None)
		{
			return;
		}

		// With no helpers the pick is null, and the button leaves the result at None.
		var data = PickupHighestHelper();
		if (data == null)
		{
			return;
		}

		resultId_ = Result.Select;
		selectData_ = data;
		AudioManager.PlaySe("SOk", -1);
	}

	/// <summary>
	/// ソート関数
	/// </summary>
	/// <param name="sortType">ソートキー</param>
	/// <returns>ソート結果</returns>
	private static System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int> SortFunc(MenuProperty.SortType sortType)
	{
		// Sort types not listed in the switch keep this comparator, which calls every pair equal
		// and leaves the order to List.Sort.
		var selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
		{
			return 0;
		});

		switch (sortType)
		{
			case MenuProperty.SortType.Element:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByElement(aChar, bChar);
					// Equal keys are ordered by ascending player unique id, which gives a
					// repeatable order; every case below uses the same tie-break.
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.Rarity:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByRarity(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.NativeStrength:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByNativeStrength(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.TotalStrength:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByTotalStrength(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.NativeHp:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByNativeHP(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.TotalHp:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByTotalHP(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.NativeSp:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByNativeSP(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.TotalSp:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByTotalSP(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.NativeHit:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByNativeHit(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.TotalHit:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByTotalHit(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.Level:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByLevel(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			case MenuProperty.SortType.Tribe:
				selector = new System.Func<MenuCharacterData, MenuCharacterData, ulong, ulong, int>((aChar, bChar, aUniqueId, bUniqueId) =>
				{
					int result = MenuYaorozuSortHolder.SortByTribe(aChar, bChar);
					return result != 0 ? result : MenuProperty.Ascending(aUniqueId, bUniqueId);
				});
				break;
			default:
				break;
		}

		return selector;
	}
}
