/*
 * Runs the map treasure-box dialog in two modes: a single box, where the player chooses between
 * picking the lock and using a key, and a multi box, where an unlock-parts object tracks shared
 * progress toward opening. OpenWindow and OpenMultiWindow are coroutines with the same shape:
 * configure the view, play "In", wait until a button sets DialogResult (or the parts report
 * completion), play "Out", then pass the result to the callback. Single mode stores the last
 * chosen toggle per box type in local save data and restores it on the next opening.
 * SetOpenLockRate shows the base success rate plus an ability bonus capped so the total never
 * passes 100. PlayAnimation separately plays a skippable box-opening performance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Linq;
using Web;

/// <summary>
/// 宝箱アクションのUI制御。
/// </summary>
public class MapActionTreasureBoxWindow : MonoBehaviour
{
    /// <summary>
    /// Result of the dialog. None means no button has been pressed yet, and both open coroutines
    /// keep waiting while it stays None.
    /// </summary>
    public enum OpenType
    {
        None,
        Open,
        Cancel,
    }

    /// <summary>
    /// Indexed by (int)MapActionTreasureBoxType in PlayAnimation, so the entry order must follow
    /// the enum's numeric values.
    /// </summary>
    private readonly starling.CachedGameObject[] AnimationPrefabs = new starling.CachedGameObject[]
    {
        new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceTreasureBoxWood"),
        new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceTreasureBoxSilver"),
        new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointPerformanceTreasureBoxGold")
    };

    /// <summary>鍵のテクスチャ。</summary>
    private readonly starling.CachedObject<Sprite>[] KeyTextures = new starling.CachedObject<Sprite>[]
    {
        new starling.CachedObject<Sprite>("UI/_Common/Textures/Icon/Item/IconItemKey", ResourceLoader.DataFolder.Root),
        new starling.CachedObject<Sprite>("UI/_Common/Textures/Icon/Item/IconItemKey01", ResourceLoader.DataFolder.Root),
        new starling.CachedObject<Sprite>("UI/_Common/Textures/Icon/Item/IconItemKey02", ResourceLoader.DataFolder.Root),
    };

    /// <summary>
    /// These are instantiated once under MultiContentSpace by SetUp, and the parts classes look the
    /// instances up by these names.
    /// </summary>
    private readonly starling.CachedGameObject SupplyPrefab = new starling.CachedGameObject("UI/Map/ActionPoint/DialogParts/MultiOpenSupply");
    private readonly starling.CachedGameObject CollectItemPrefab = new starling.CachedGameObject("UI/Map/ActionPoint/DialogParts/MultiOpenCollectItem");
    private readonly starling.CachedGameObject CollectPersonPrefab = new starling.CachedGameObject("UI/Map/ActionPoint/DialogParts/MultiOpenCollectPerson");

    /// <summary>
    /// Resolved under this component's transform; every other finder below is resolved under Window
    /// or one of its children.
    /// </summary>
    private CachedComponentFinder<Transform> cachedWindow_ = new CachedComponentFinder<Transform>("ActionPointWindowTreasureBox");
    private CachedComponentFinder<Animator> cachedWindowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
    private CachedComponentFinder<Transform> cachedMultiContentSpace_ = new CachedComponentFinder<Transform>("PosMultiOpen");
    private CachedComponentFinder<Transform>[] cachedBoxImage_ = new CachedComponentFinder<Transform>[]
    {
        new CachedComponentFinder<Transform>("ContentSpace/Contents/TreasureBoxWood"),
        new CachedComponentFinder<Transform>("ContentSpace/Contents/TreasureBoxSilver"),
        new CachedComponentFinder<Transform>("ContentSpace/Contents/TreasureBoxGold"),
    };

    /// <summary>開ける確率のテキスト。</summary>
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedUnlockRateText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("HeaderSpace/Centering/PercentageNavi/PercentageSuccess/SuccessGroup/Val");
    /// <summary>
    /// Group that shows the ability bonus. SetOpenLockRate shows it only when the capped bonus is
    /// positive.
    /// </summary>
    private CachedComponentFinder<Transform> cachedUnlockAddRate_ = new CachedComponentFinder<Transform>("HeaderSpace/Centering/PercentageNavi/PercentageSuccess/ValAddGroup");
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedUnlockAddRateText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("ValAdd");
    /// <summary>開ける確率の説明文。</summary>
    private CachedComponentFinder<Transform> cachedUnlockDescription_ = new CachedComponentFinder<Transform>("HeaderSpace/Centering/PercentageNavi/TextNavi");

    /// <summary>鍵選択トグルの親。</summary>
    private CachedComponentFinder<Transform> cachedUnlockItem_ = new CachedComponentFinder<Transform>("ItemSpaceToggle");
    /// <summary>
    /// Uses the same path as cachedUnlockItem_, so Items and UnlockItem are looked up from the same
    /// child of Window.
    /// </summary>
    private CachedComponentFinder<Transform> cachedItems_ = new CachedComponentFinder<Transform>("ItemSpaceToggle");
    /// <summary>
    /// Selecting Picking means opening without a key. Only Key's value is listened to, so
    /// isUseItem_ follows the Key toggle.
    /// </summary>
    private CachedComponentFinder<Toggle> cachedPicking_ = new CachedComponentFinder<Toggle>("Picking");
    private CachedComponentFinder<Toggle> cachedKey_ = new CachedComponentFinder<Toggle>("Key");
    /// <summary>
    /// The count text and icon are looked up under the Key toggle's transform, not under Window.
    /// </summary>
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedKeyNumText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("Normal/TextCount");
    private CachedComponentFinder<Image> cachedKeyImage_ = new CachedComponentFinder<Image>("Normal/PosItemIcon/Icon");

    /// <summary>
    /// Parent of the open button. Multi mode hides it until the parts report completion.
    /// </summary>
    private CachedComponentFinder<Transform> cachedUnlockSpace_ = new CachedComponentFinder<Transform>("TargetBtnSpace");
    /// <summary>開けるボタン。</summary>
    private CachedComponentFinder<Button> cachedUnlockButton_ = new CachedComponentFinder<Button>("TargetBtnSpace/TargetCircleButton");

    /// <summary>閉じるボタン。</summary>
    private CachedComponentFinder<ExButton> cachedCancelButton_ = new CachedComponentFinder<ExButton>("BtnCancelSpace/BtnCancel");
    /// <summary>ウィンドウ。</summary>
    protected Transform Window { get { return cachedWindow_.GetComponent(this.transform); } }
    /// <summary>ウィンドウのアニメーター。</summary>
    protected Animator WindowAnimator { get { return cachedWindowAnimator_.GetComponent(Window); } }
    /// Multiでの以下の表示場所。
    protected Transform MultiContentSpace { get { return cachedMultiContentSpace_.GetComponent(Window); } }
    /// <summary>開ける確率のテキスト。</summary>
    private TMPro.TextMeshProUGUI UnlockRateText { get { return cachedUnlockRateText_.GetComponent(this.Window); } }
    private Transform UnlockAddRate { get { return cachedUnlockAddRate_.GetComponent(this.Window); } }
    private TMPro.TextMeshProUGUI UnlockAddRateText { get { return cachedUnlockAddRateText_.GetComponent(this.UnlockAddRate); } }
    /// <summary>開ける確率の説明文。</summary>
    private Transform UnlockDescription { get { return cachedUnlockDescription_.GetComponent(this.Window); } }

    /// <summary>鍵選択トグルの親。</summary>
    private Transform UnlockItem { get { return cachedUnlockItem_.GetComponent(Window); } }

    /// <summary>鍵選択トグルの親。</summary>
    private Transform Items { get { return cachedItems_.GetComponent(Window); } }
    /// <summary>開ける道具を持たずに開けられる。</summary>
    private Toggle Picking { get { return cachedPicking_.GetComponent(this.Items); } }
    /// <summary>開ける道具を持っている時に使用。</summary>
    private Toggle Key { get { return cachedKey_.GetComponent(this.Items); } }

    /// <summary>開ける道具の所持数。</summary>
    private TMPro.TextMeshProUGUI KeyNumText
    {
        get { return cachedKeyNumText_.GetComponent(Key.transform); }
    }

    /// <summary>開ける道具のアイコン。</summary>
    private Image KeyImage
    {
        get { return cachedKeyImage_.GetComponent(Key.transform); }
    }

    /// <summary>開けるやめるボタンの親。</summary>
    private Transform UnlockSpace { get { return cachedUnlockSpace_.GetComponent(Window); } }
    /// <summary>開けるボタン。</summary>
    private Button UnlockButton { get { return cachedUnlockButton_.GetComponent(Window); } }

    /// <summary>閉じるボタン。</summary>
    private ExButton CancelButton { get { return cachedCancelButton_.GetComponent(Window); } }

    /// <summary>常設マスターデータ。</summary>
    private MapActionTreasureBoxMasterData masterData_;

    /// <summary>ダイアログの開閉結果。</summary>
    private OpenType DialogResult { get; set; }

    /// <summary>常設での鍵使用フラグ。</summary>
    bool isUseItem_;

    /// <summary>ゲームデータ。</summary>
    private QuestGameData GameData
    {
        // Null when MapBody is not available, which SetOpenLockRate treats as a zero bonus.
        get { return MapBody.Available  ? SingletonBehaviour<MapBody>.Instance.GameData : null; }
    }

    /// <summary>
    /// 初期化処理。
    /// </summary>
    void Awake()
    {
        // Button handlers only record the choice. The open coroutines poll DialogResult and do the
        // rest.
        UnlockButton.onClick.AddListener(() => { OnOpen(OpenType.Open); });

        // Changing the Key toggle updates isUseItem_ and redraws the success rate, since using a
        // key makes the rate 100.
        Key.onValueChanged.AddListener(OnKeyToggle);

        // 初期化。
        WindowAnimator.gameObject.SetActive(false);
        // Starts with no result, so a stray wait cannot end before a button is pressed.
        DialogResult = OpenType.None;

        CancelButton.SetButtonSE(ExButton.SEType.Cancel);
        CancelButton.onClick.AddListener(() => { OnOpen(OpenType.Cancel); });
    }

    /// <summary>
    /// ダイアログの結果を設定する。
    /// </summary>
    /// <param name="type">選択肢。</param>
    private void OnOpen(OpenType type)
    {
        DialogResult = type;
    }

    /// <summary>
    /// In multiplayer, creates the three multi-mode part prefabs inactive under MultiContentSpace.
    /// The parts objects later find them by these names, so this has to happen before
    /// OpenMultiWindow uses them.
    /// </summary>
    public void SetUp()
    {
        if (MapBody.IsMultiConnect)
        {
            MultiContentInstantiate(SupplyPrefab.I, "MultiOpenSupply", false);
            MultiContentInstantiate(CollectItemPrefab.I, "MultiOpenCollectItem", false);
            MultiContentInstantiate(CollectPersonPrefab.I, "MultiOpenCollectPerson", false);
        }
    }

    #region 単独宝箱

    /// <summary>
    /// Called both by the Key toggle and by SetSingleParam when restoring the saved choice.
    /// </summary>
    private void OnKeyToggle(bool isOn)
    {
        isUseItem_ = isOn;
        SetOpenLockRate();
    }

    /// <summary>
    /// In a tutorial the cancel button is disabled, so only the open button can end the dialog.
    /// </summary>
    private void TutorialSetting()
    {
        CancelButton.interactable = false;
    }

    /// <summary>
    /// masterData_ must be set before SetSingleParam, because SetOpenLockRate reads its
    /// successRate_. isUseItem_ is reset first so that SetSingleParam decides it from the saved
    /// choice.
    /// </summary>
    public IEnumerator OpenWindow(MapActionTreasureBoxMasterData masterData, int useItemNum, bool noNeedItem, Action<OpenType> resultCallback)
    {
        isUseItem_ = false;
        masterData_ = masterData;

        WindowAnimator.gameObject.SetActive(true);
        SetSingleParam(masterData, useItemNum, noNeedItem);

        if (MapBody.GetGameData().N(g => g.QuestData.IsTutorial))
        {
            TutorialSetting();
        }

        // Cleared again just before waiting, so a result left over from a previous opening cannot
        // end this wait immediately.
        DialogResult = OpenType.None;
        yield return WindowAnimator.PlayUpdate("In");
        yield return new WaitUntil(() => DialogResult != OpenType.None);

        yield return WindowAnimator.PlayUpdate("Out");

        // Index 1 means the key was chosen and 0 means picking. This is saved even on Cancel, so
        // the next opening of the same box type restores the last toggle.
        var index = isUseItem_ ? 1 : 0;
        var treasureBoxDataList = Singleton<LocalSaveData.Body>.Instance.treasureBoxDataList_;
        // Holds one entry per box type, updated in place when it already exists.
        var data = treasureBoxDataList.FirstOrDefault(d => d.type_ == masterData.type_);
        if (data != null)
        {
            data.lastFocusIndex_ = index;
        }
        else
        {
            treasureBoxDataList.Add(new MapActionTreasureBoxData { type_ = masterData.type_, lastFocusIndex_ = index });
        }

        // Persists the remembered toggle immediately, before the result is handed to the caller.
        Singleton<LocalSaveData.Body>.Instance.Save();

        // The callback runs while the window object is still active. The window is deactivated
        // only afterwards.
        resultCallback.Invoke(DialogResult);

        WindowAnimator.gameObject.SetActive(false);
    }

    #endregion

    #region 複数宝箱

    /// <summary>
    /// アクション情報を受け取り、複数宝箱画面を表示します。
    /// </summary>
    /// <param name="action">アクション情報。</param>
    /// <param name="masterData">複数宝箱マスターデータ。</param>
    /// <returns>ウィンドウ上の動作が終了した時に通知。</returns>
    public IEnumerator OpenMultiWindow(MapAction action, MapActionMultiTreasureBoxMasterData masterData, Action<OpenType> resultCallback)
    {
        // masterData_ is set before SetMultiParam because SetUnlockParam computes the rate from
        // it.
        isUseItem_ = false;
        masterData_ = masterData;

        SetMultiParam(masterData, action);

        WindowAnimator.gameObject.SetActive(true);

        DialogResult = OpenType.None;
        yield return WindowAnimator.PlayUpdate("In");

        // Calls the parts' Update once per frame while waiting. The wait ends when the shared
        // requirement is met or the player presses open or cancel.
        yield return new WaitUntil(() =>
        {
            MultiCurrentParts.Update();
            return MultiCurrentParts.IsComplete || DialogResult != OpenType.None;
        });

        // Once the requirement is met, the parts are cleared and the open button is revealed. The
        // second wait forces Cancel if the action's variable already reports clear, for example
        // when another player opened the box first.
        if (MultiCurrentParts.IsComplete)
        {
            yield return MultiCurrentParts.Clear();

            UnlockDescription.gameObject.SetActive(true);
            UnlockSpace.gameObject.SetActive(true);

            yield return new WaitUntil(() =>
            {
                if (action.Variable.IsClear)
                {
                    DialogResult = OpenType.Cancel;
                }
                return DialogResult != OpenType.None;
            });
        }

        // The parts are told the final result before the Out animation starts.
        MultiCurrentParts.OnClose(DialogResult);
        yield return WindowAnimator.PlayUpdate("Out");

        resultCallback.Invoke(DialogResult);

        // The parts are hidden after the callback, so they stay visible during the Out animation.
        MultiCurrentParts.SetActive(false);
        WindowAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// One parts object per unlock type, created on first use and reused on later openings.
    /// </summary>
    private Dictionary<MapActionMultiTreasureBoxUnlockType, MapActionTreasureBoxUnlockParts> multiPartsList_ = new Dictionary<MapActionMultiTreasureBoxUnlockType, MapActionTreasureBoxUnlockParts>();

    private MapActionTreasureBoxUnlockParts MultiCurrentParts
    {
        get; set;
    }
    #endregion

    /// <summary>
    /// Instantiates the performance for the box type, then waits for the first animation state to
    /// finish or a mouse release. If it was not skipped, it triggers "Open" or "Break" depending on
    /// isUnlock and waits again. A release during the first phase skips the second phase entirely.
    /// The instance is destroyed at the end either way.
    /// </summary>
    public IEnumerator PlayAnimation(MapActionTreasureBoxType type, bool isUnlock)
    {
        var openingObject = Instantiate(AnimationPrefabs[(int)type].I, this.transform, false);
        var animator = openingObject.GetComponentInChildren<Animator>();

        bool isSkip = false;
        var source = AudioManager.PlaySe(Se.STreasuretry);
        // Skips a frame so the animator has updated once before its state info is read.
        yield return null;
        yield return new WaitUntil(() =>
        {
            isSkip = Input.GetMouseButtonUp(0);
            return animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 || isSkip;
        });
        AudioManager.StopSe(source);
        if (!isSkip)
        {
            if (isUnlock)
            {
                animator.SetTrigger("Open");
            }
            else
            {
                animator.SetTrigger("Break");
            }
            // Skips a frame after the trigger so the state info read below is from the new state,
            // not the finished one.
            yield return null;
            yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 || Input.GetMouseButtonUp(0));
        }
        Destroy(openingObject);
    }

    /// <summary>
    /// ウィンドウを初期化します。
    /// </summary>
    /// <param name="masterData">マスターデータ。</param>
    private void SetSingleParam(MapActionTreasureBoxMasterData masterData, int useItemNum, bool noNeedItem)
    {
        // Runs first, with isUseItem_ still false, so the rate first shows the picking rate.
        // OnKeyToggle below corrects it when the key is restored.
        SetUnlockParam(masterData);

        if (MultiCurrentParts != null)
        {
            MultiCurrentParts.SetActive(false);
        }

        Items.gameObject.SetActive(true);

        UnlockItem.gameObject.SetActive(true);
        UnlockDescription.gameObject.SetActive(true);
        UnlockSpace.gameObject.SetActive(true);

        // The saved choice is used only when the player has keys. For example, with a saved index
        // of 1 but useItemNum 0, keyIndex stays 0 and picking is selected.
        bool hasTreasureKey = useItemNum > 0;
        var keyIndex = 0;
        if (hasTreasureKey)
        {
            var data = Singleton<LocalSaveData.Body>.Instance.treasureBoxDataList_.FirstOrDefault(d => d.type_ == masterData.type_);
            keyIndex = data == null ? 0 : data.lastFocusIndex_;
        }
        isUseItem_ = keyIndex > 0;

        // When a key is restored, the rate is redrawn at 100. When it is not, the picking rate
        // from SetUnlockParam is already correct.
        if (isUseItem_)
        {
            OnKeyToggle(true);
        }

        // Sets each toggle with its sound muted, then calls ToggleEvent by hand so its visuals
        // update. Sound is re-enabled afterwards for player clicks.
        Action<Toggle, bool> _toggleHelper;
        _toggleHelper = (toggle, isOn) =>
        {
            var ctrl = toggle.GetComponent<ToggleEventComponent>();
            ctrl.IsCallSe = false;
            toggle.isOn = isOn;
            ctrl.ToggleEvent();
            ctrl.IsCallSe = true;
        };
        _toggleHelper(Picking, !isUseItem_);
        _toggleHelper(Key, isUseItem_);

        // 開ける道具でこじ開ける
        var type = masterData.type_;
        // Without keys the Key toggle cannot be selected, which together with keyIndex 0 leaves
        // picking as the only choice.
        Key.interactable = hasTreasureKey;

        // The shown count is clamped to the stack maximum. For example, useItemNum 150 with a
        // maximum of 99 displays 99.
        KeyNumText.text = Mathf.Clamp(useItemNum, 0, Singleton<PlayerDataMaximum>.Instance.stackItemMaximum).ToString();
        // Key icons are indexed by box type in the same enum order as the box images.
        KeyImage.sprite = KeyTextures[(int)type].I;
    }

    /// <summary>
    /// ウィンドウを初期化します。
    /// </summary>
    /// <param name="action">アクション情報。</param>
    /// <param name="masterData">マスターデータ。</param>
    private void SetMultiParam(MapActionMultiTreasureBoxMasterData masterData, MapAction action)
    {
        // Hides the single-mode controls. The description and open button are shown again by
        // OpenMultiWindow once the parts report completion.
        SetUnlockParam(masterData);

        if (MultiCurrentParts != null)
        {
            MultiCurrentParts.SetActive(false);
        }
        // Any previously shown parts object was hidden above, so only the parts for this unlock
        // type are visible.
        MultiCurrentParts = GetOrAddUnlockParts(masterData);
        MultiCurrentParts.SetUp(masterData, action);
        MultiCurrentParts.SetActive(true);

        Items.gameObject.SetActive(false);
        UnlockDescription.gameObject.SetActive(false);

        UnlockItem.gameObject.SetActive(false);
        UnlockSpace.gameObject.SetActive(false);

    }

    /// <summary>
    /// ウィンドウを初期化します。
    /// </summary>
    /// <param name="masterData">マスターデータ。</param>
    private void SetUnlockParam(MapActionTreasureBoxMasterData masterData)
    {
        // 表示物の切替
        foreach (MapActionTreasureBoxType type in Enum.GetValues(typeof(MapActionTreasureBoxType)))
        {
            // Shows only the box image whose type matches the master data and hides the others.
            cachedBoxImage_[(int)type].GetComponent(Window).gameObject.SetActive(type == masterData.type_);
        }

        // Uses the current isUseItem_ and masterData_, so both must be set before this call.
        SetOpenLockRate();
    }

    private GameObject MultiContentInstantiate(GameObject prefab, string name, bool isActive)
    {
        var ins = Instantiate(prefab, MultiContentSpace, false);
        ins.name = name;
        ins.SetActive(isActive);
        return ins;
    }

    /// <summary>
    /// Creates the parts object for an unlock type only on first request. A type outside the three
    /// cases adds no entry, so the lookup below throws KeyNotFoundException.
    /// </summary>
    private MapActionTreasureBoxUnlockParts GetOrAddUnlockParts(MapActionMultiTreasureBoxMasterData masterData)
    {
        var type = masterData.unlockType_;
        if (!multiPartsList_.ContainsKey(type))
        {
            switch (type)
            {
                case MapActionMultiTreasureBoxUnlockType.PeopleCount:
                    multiPartsList_.Add(type, new MapActionTreasureBoxPeopleParts(MultiContentSpace));
                    break;
                case MapActionMultiTreasureBoxUnlockType.ItemPossession:
                    multiPartsList_.Add(type, new MapActionTreasureBoxItemParts(MultiContentSpace));
                    break;
                case MapActionMultiTreasureBoxUnlockType.Zenny:
                    multiPartsList_.Add(type, new MapActionTreasureBoxZennyParts(MultiContentSpace));
                    break;
                default:
                    break; // 対応種類なし
            }
        }

        var parts = multiPartsList_[type];
        return parts;
    }

    /// <summary>開ける確率を設定します。</summary>
    private void SetOpenLockRate()
    {
        // Example: a base rate of 95 with a 10 percent ability bonus gives addNum 9.5, overflow
        // 4.5, and a shown bonus of 5.0, so the total is 100. With a key the rate is 100, the
        // whole bonus overflows, and the bonus group is hidden.
        int rate = isUseItem_ ? 100 : masterData_.successRate_;
        UnlockRateText.text = rate.ToString();

        var addRate = GameData != null ? GameData.AbilityController.GetTreasureUnlockOddsPercent() : 0;
        var addNum = rate * (addRate / 100f);

        var error = Mathf.Max(0f, rate + addNum - 100);
        var calcAddRare = addNum - error;
        UnlockAddRate.gameObject.SetActive(calcAddRare > 0);
        if (calcAddRare > 0)
        {
            UnlockAddRateText.text = calcAddRare.ToString("F1");
        }
    }
}
