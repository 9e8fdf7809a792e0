/*
 * Drives the map's pull-out button menu: a gauge button toggles the menu open and shut, a tap on
 * the guard closes it, and each menu entry closes the menu before running its own action.
 * Initialize must run first, since it stores the root transform that every cached child lookup
 * resolves against and wires all listeners. Open and Close keep isButtonMenuActive_, the tap
 * guard's request count and the map's game state in step. The retire and interrupt buttons lead to
 * yes/no dialogs that finish the quest, with the retire dialog's reason taken from the game's
 * clear state.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;
using starling;

[Serializable]
public class MapButtonMenu
{
    /// <summary>
    /// Sub-menus reached from the layout buttons; they are serialized, so their references come
    /// from the Unity inspector, not from Initialize.
    /// </summary>
    [SerializeField]
    private MapItemMenu itemMenu_;
    [SerializeField]
    private MapMissionMenu missionMenu_;
    [SerializeField]
    private MapObtainedItemWindow obtainedItemWindow_;
    [SerializeField]
    private MapSettingMenu settingMenu_;
    [SerializeField]
    private MapMultiPlayerInfo multiPlayerInfo_;
    /// <summary>
    /// Open adds a request to this guard, and a tap on it closes the menu.
    /// </summary>
    [SerializeField]
    private WeakTapguard tapGuard_;

    /// <summary>
    /// Each finder resolves its path under transform_, so none of the properties built on them may
    /// be read before Initialize sets that field.
    /// </summary>
    private CachedComponentFinder<Animator> cachedButtonMenu_ = new CachedComponentFinder<Animator>("MenuBtnGroup");
    private CachedComponentFinder<Animator> cachedButtonSwitchingAnimator_ = new CachedComponentFinder<Animator>("MenuBtnGroup/MenuSwitching");
    private CachedComponentFinder<RectTransform> cachedButtonMenuLayout_ = new CachedComponentFinder<RectTransform>("MenuBtnGroup/MenuSwitching/Layout");
    private CachedComponentFinder<Button> cachedQuestRetireButton_ = new CachedComponentFinder<Button>("MenuBtnGroup/MenuSwitching/QuestRetire/BtnApply");
    private CachedComponentFinder<Transform> cachedQuestInterruptTransform_ = new CachedComponentFinder<Transform>("MenuBtnGroup/MenuSwitching/QuestInterrupt");
    private CachedComponentFinder<Button> cachedQuestInterruptButton_ = new CachedComponentFinder<Button>("MenuBtnGroup/MenuSwitching/QuestInterrupt/BtnApply");
    private CachedComponentFinder<Transform> cachedTitleQuestTransform_ = new CachedComponentFinder<Transform>("MenuBtnGroup/MenuSwitching/TitleQuest");

    /// <summary>
    /// Mask on the gauge button's enabled state; SetTutorialTouchEnable stores it and
    /// SetTouchEnable ANDs it with its own argument.
    /// </summary>
    private bool isTutorialTouchEnable_ = true;

    /// <summary>
    /// Values double as child indices under the Layout transform, so this order must match the
    /// button children: Mission is child 0 and MultiPlayerInfo is child 4.
    /// </summary>
    private enum ButtonType
    {
        Mission,
        Setting,
        Item,
        ObtainedItem,
        MultiPlayerInfo,
    }

    /// <summary>
    /// Null when no MapBody is available, which in turn makes IsFreeQuest false.
    /// </summary>
    private QuestData QuestData
    {
        get { return MapBody.Available ? MapBody.Instance.QuestData : null; }
    }

    private bool IsFreeQuest
    {
        get { return (QuestData == null) ? false : QuestData.IsFreeQuest; }
    }

    /// <summary>
    /// True when the game is cleared or the quest is free, and false outside a map; it switches the
    /// retire button's label and the dialog texts between the end and retire variants.
    /// </summary>
    private bool IsQuestEndEnable
    {
        get { return MapBody.Available ? (MapBody.Instance.GameData.IsGameClear() || IsFreeQuest) : false; }
    }

    private Animator ButtonMenuAnimator { get { return cachedButtonMenu_.GetComponent(transform_); } }

    private MapMenuGauge mapGauge_;

    private Animator ButtonSwitchingAnimator { get { return cachedButtonSwitchingAnimator_.GetComponent(transform_); } }
    private RectTransform ButtonMenuLayout { get { return cachedButtonMenuLayout_.GetComponent(transform_); } }
    private Button QuestRetireButton { get { return cachedQuestRetireButton_.GetComponent(transform_); } }
    private Transform QuestInterruptTransform { get { return cachedQuestInterruptTransform_.GetComponent(transform_); } }
    private Button QuestInterruptButton { get { return cachedQuestInterruptButton_.GetComponent(transform_); } }
    private Transform TitleQuestTransform { get { return cachedTitleQuestTransform_.GetComponent(transform_); } }

    private Transform transform_;
    /// <summary>
    /// The gauge button reads this to choose between Open and Close.
    /// </summary>
    private bool isButtonMenuActive_;

    public void Initialize(Transform transform)
    {
        transform_ = transform;
        isButtonMenuActive_ = false;

        // Passing true makes Close skip SubRequest on this path.
        tapGuard_.OnClick.AddListener(() =>
        {
            Close(true);
            AudioManager.PlaySe(Se.SCancel, -1);
        });

        mapGauge_ = new MapMenuGauge(transform_);

        mapGauge_.Button.onClick.AddListener(() =>
        {
            if (!isButtonMenuActive_)
            {
                Open();
            }
            else
            {
                Close();
                AudioManager.PlaySe(Se.SCancel, -1);
            }
        });

        // In multiplayer the info panel is set up and the switching animator gets the Multi
        // trigger; otherwise the info button (child 4) is hidden and Normal is triggered, though
        // SetOnClick below still attaches a listener to it.
        if (MapBody.IsMultiConnect)
        {
            multiPlayerInfo_.SetUp();
            ButtonSwitchingAnimator.SetTrigger("Multi");
        }
        else
        {
            // マルチプレイ情報ボタンの無効化
            (ButtonMenuLayout.GetChild((int)ButtonType.MultiPlayerInfo) as Transform).gameObject.SetActive(false);
            ButtonSwitchingAnimator.SetTrigger("Normal");
        }
        // MapMissionMenu.ShowMissionMenuOrSkip is a static method, while the other actions are
        // bound to the serialized instances.
        SetOnClick(ButtonType.Mission, MapMissionMenu.ShowMissionMenuOrSkip);
        SetOnClick(ButtonType.Setting, settingMenu_.Open);
        SetOnClick(ButtonType.Item, itemMenu_.OpenItemWindow);
        SetOnClick(ButtonType.ObtainedItem, obtainedItemWindow_.OpenObtainedItem);
        SetOnClick(ButtonType.MultiPlayerInfo, multiPlayerInfo_.Open);

        // Tutorials hide the retire and interrupt buttons and the quest title and give them no
        // listeners, so neither dialog can open there.
        if (MapBody.GetGameData().QuestData.IsTutorial)
        {
            QuestRetireButton.gameObject.SetActive(false);
            QuestInterruptButton.gameObject.SetActive(false);
            TitleQuestTransform.gameObject.SetActive(false);
        }
        else
        {
            QuestRetireButton.onClick.AddListener(OpenQuestRetireDialog);
            QuestInterruptButton.onClick.AddListener(OpenQuestInterruptDialog);
        }
    }

    /// <summary>
    /// Takes the first Button under the layout child whose index equals the enum value and adds a
    /// listener that closes the menu, plays the OK sound and then runs onClick when it is not null.
    /// </summary>
    private void SetOnClick(ButtonType type, Action onClick)
    {
        (ButtonMenuLayout.GetChild((int)type) as Transform)
            .GetComponentInChildren<Button>()
            .onClick
            .AddListener(() =>
            {
                Close();
                AudioManager.PlaySe(Se.SOk, -1);
                if (onClick != null) { onClick(); }
            });
    }

    public void OnEnable()
    {
        if (mapGauge_ != null)
        {
            mapGauge_.OnEnable();
        }
    }

    public void Update()
    {
        if (mapGauge_ != null)
        {
            mapGauge_.Update();
        }
    }

    /// <summary>
    /// Effective state is the tutorial mask AND enable: with the mask false, SetTouchEnable(true)
    /// still leaves the button disabled.
    /// </summary>
    public void SetTouchEnable(bool enable)
    {
        if (mapGauge_ != null)
        {
            mapGauge_.Button.enabled = isTutorialTouchEnable_ && enable;
        }
    }

    /// <summary>
    /// Stores the mask so later SetTouchEnable calls respect it, and applies it to the button right
    /// away.
    /// </summary>
    public void SetTutorialTouchEnable(bool enable)
    {
        isTutorialTouchEnable_ = enable;
        if (mapGauge_ != null)
        {
            mapGauge_.Button.enabled = isTutorialTouchEnable_ && enable;
        }
    }

    private void Open()
    {
        // Open's AddRequest is balanced by the SubRequest in Close.
        tapGuard_.AddRequest();
        ButtonMenuAnimator.SetTrigger("In");
        isButtonMenuActive_ = true;

        // The label is refreshed on every open because the clear state can change while the map
        // runs.
        QuestRetireButton.GetComponentInChildren<TextMeshProUGUI>(true).text = (IsQuestEndEnable ?
                                                                            "クエスト終了" :
                                                                            "クエストリタイア");

        // SetInvalid closes any open character detail window and keeps it from reopening for 1.2
        // seconds.
        if (SingletonBehaviour<MapCharacterStatusMenu>.IsValid)
        {
            SingletonBehaviour<MapCharacterStatusMenu>.Instance.CharacterDetailWindow.SetInvalid();
        }

        // Switching to MapGameState.MapMenu marks the map as being in the menu; Close resets the
        // state.
        if (MapBody.Available)
        {
            MapBody.Instance.MapData.MapGameState = MapGameState.MapMenu;
        }

        AudioManager.PlaySe(Se.SOk, -1);
    }

    /// <summary>
    /// Plays the Out trigger and resets the map state; isTapGuard true skips SubRequest.
    /// </summary>
    private void Close(bool isTapGuard = false)
    {
        ButtonMenuAnimator.SetTrigger("Out");
        isButtonMenuActive_ = false;

        if (!isTapGuard)
        {
            tapGuard_.SubRequest();
        }

        if (MapBody.Available)
        {
            MapBody.Instance.MapData.ResetGameState();
        }
    }

    private void OpenQuestRetireDialog()
    {
        // Texts follow IsQuestEndEnable, but the finish reason follows IsGameClear alone: a free
        // quest that is not cleared shows the end texts yet finishes with Retire.
        string title = MixedTextMasterData.GetValue(IsQuestEndEnable ? "MapClearDialogTitle" : "MapRetireDialogTitle");
        string message = MixedTextMasterData.GetValue(IsQuestEndEnable ? "MapClearDialogMsg" : "MapRetireDialogMsg");
        string yesButton = IsQuestEndEnable ? "終了する" : "リタイアする";
        QuestResultData.FinishReason reason = MapBody.Instance.GameData.IsGameClear() ?
                                              QuestResultData.FinishReason.Clear :
                                              QuestResultData.FinishReason.Retire;
        TopDialogManager.Instance.OnShowYesNo(title, message, (index) =>
        {
            // Only index 1 finishes the quest and closes the menu; any other index leaves the menu
            // open.
            if (index == 1)
            {
                MapBody.Instance.QuestFinish(reason);
                Close();
            }
        },
                                              yesButton, "続ける", null);
    }

    private void OpenQuestInterruptDialog()
    {
        string title = MixedTextMasterData.GetValue("MapSuspendDialogTitle");
        string message = MixedTextMasterData.GetValue("MapSuspendDialogMsg");

        TopDialogManager.Instance.OnShowYesNo(title, message, (index) =>
        {
            if (index == 1)
            {
                MapBody.Instance.QuestFinish(QuestResultData.FinishReason.Interrupt);
                // This SubRequest comes before Close, which makes its own SubRequest call.
                tapGuard_.SubRequest();
                Close();
            }
        },
                                             "中断する", "続ける", null);
    }
}
