/*
 * Map-screen HUD singleton that finds its header, action header, footer, character detail panel
 * and dialogs through cached finders and runs their show and hide coroutines. The header and the
 * action header share one slot, so showing either one first waits for the other to hide. The
 * character detail flow runs as a stored enumerator, which OnEnable can resume if the object was
 * disabled partway. When the player backs out, the flow restores the map game state, reloads
 * abilities and publishes the character on an observable. Initialize sets up the footer, header,
 * detail panel and speed-limit dialog, so it has to run before these are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UniRx;

public class MapHud : SingletonBehaviour<MapHud>
{
    private starling.CachedObject<MapHudParameter> param_ = new starling.CachedObject<MapHudParameter>("MapHudParameter", ResourceLoader.DataFolder.MapParameter);

    /// <summary>
    /// Returns null when there is no valid MapHud instance, so callers must check the result.
    /// </summary>
    public static MapHudParameter GetParam() { return SingletonBehaviour<MapHud>.IsValid ? SingletonBehaviour<MapHud>.Instance.Param : null; }
    public MapHudParameter Param { get { return param_.I; } }

    //===========================================================================================

    // キャッシュ系
    private CachedComponentFinder<MapFooter> cachedFooter_ = new CachedComponentFinder<MapFooter>(string.Empty);
    private CachedComponentFinder<MapHeader> cachedHeader_ = new CachedComponentFinder<MapHeader>(string.Empty);
    private CachedComponentFinder<MapActionHeader> cachedActionHeader_ = new CachedComponentFinder<MapActionHeader>(string.Empty);
    private CachedComponentFinder<MenuYaorozuDetail> cachedYaorozuDetail_ = new CachedComponentFinder<MenuYaorozuDetail>("YaorozuDetail");
    private CachedComponentFinder<MapChatButton> cachedChatButton_ = new CachedComponentFinder<MapChatButton>(string.Empty);
    private CachedComponentFinder<SpiritBallShopDialog> cachedSpiritBallShopDialog_ = new CachedComponentFinder<SpiritBallShopDialog>(string.Empty);
    private CachedComponentFinder<MapSpeedLimitDialog> cachedSpeedLimitDialog_ = new CachedComponentFinder<MapSpeedLimitDialog>(string.Empty);
    private CachedComponentFinder<OKDialog> cachedCautionDialog_ = new CachedComponentFinder<OKDialog>("MapCaution");

    public MapFooter Footer { get { return cachedFooter_.GetComponentInChildren(transform); } }
    private MapHeader Header { get { return cachedHeader_.GetComponentInChildren(transform); } }
    private MapActionHeader CachedActionHeader { get { return cachedActionHeader_.GetComponentInChildren(transform); } }
    /// <summary>
    /// Only the detail panel and the caution dialog finders carry a path and are read with
    /// GetComponent; the others have an empty path and are read with GetComponentInChildren.
    /// </summary>
    private MenuYaorozuDetail YaorozuDetail { get { return cachedYaorozuDetail_.GetComponent(transform); } }
    private MapChatButton ChatButton { get { return cachedChatButton_.GetComponentInChildren(transform); } }
    private SpiritBallShopDialog SpiritBallShopDialog { get { return cachedSpiritBallShopDialog_.GetComponentInChildren(transform); } }
    private MapSpeedLimitDialog SpeedLimitDialog { get { return cachedSpeedLimitDialog_.GetComponentInChildren(transform); } }
    private OKDialog CautionDialog { get { return cachedCautionDialog_.GetComponent(transform); } }

    /// <summary>
    /// Emits the character whose detail panel has just closed, after its abilities have been
    /// reloaded; it is exposed only through AsObservable, so outside code cannot push values.
    /// </summary>
    private Subject<QuestCharacterData> onCloseYaorozuDetail_ = new Subject<QuestCharacterData>();

    public IObservable<QuestCharacterData> OnCloseYaorozuDetailAsObservable() { return onCloseYaorozuDetail_.AsObservable(); }

    //===================================================================================

    private IEnumerator showYaorozuDetailCoroutine_;

    /// <summary>
    /// Unity stops coroutines when the object is disabled; passing the same stored enumerator again
    /// continues an interrupted detail flow from where it stopped.
    /// </summary>
    private void OnEnable()
    {
        if (showYaorozuDetailCoroutine_ != null)
        {
            this.StartCoroutine(showYaorozuDetailCoroutine_,
                () => showYaorozuDetailCoroutine_ = null
            );
        }
    }

    /// <summary>
    /// The detail panel is initialized and then hidden straight away; the chat button is set up
    /// only when MapBody.IsMultiConnect is true.
    /// </summary>
    public void Initialize(List<QuestCharacterData> characters)
    {
        Footer.Initialize(characters);
        Header.Initialize();
        
        // ステータスの初期化
        YaorozuDetail.Initialize(MenuYaorozuDetail.Mode.Default);
        YaorozuDetail.SetActive(false);

        SpeedLimitDialog.SetUp();

        if (MapBody.IsMultiConnect)
        {
            ChatButton.SetUp();
        }

        //ガイド機能表示初期化
        SingletonBehaviour<MapGuideManager>.Instance.SetUp();
    }

    public void ShowHeaderFooter()
    {
        ShowHeader();
        ShowFooter();
    }

    public void ShowHeader()
    {
        StartCoroutine(OnShowHeader());
    }

    /// <summary>
    /// Waits for the action header to finish hiding before showing the normal header, so the two
    /// never appear together; OnShowActionHeader uses the reverse order.
    /// </summary>
    public IEnumerator OnShowHeader()
    {
        yield return CachedActionHeader.Hide();
        yield return Header.Show();
    }

    public void ShowActionHeader(MapAbilityFilterType abilityType)
    {
        StartCoroutine(OnShowActionHeader(abilityType));
    }

    IEnumerator OnShowActionHeader(MapAbilityFilterType abilityType)
    {
        yield return Header.Hide();
        yield return CachedActionHeader.Show(abilityType);
    }

    public void HideActionHeader()
    {
        StartCoroutine(CachedActionHeader.Hide());
    }

    public void HideHeader()
    {
        StartCoroutine(Header.Hide());
    }

    public void ShowFooter()
    {
        StartCoroutine( Footer.Show());
    }

    public void HideFooter()
    {
        StartCoroutine(Footer.Hide());
    }

    public void HideHeaderFooter()
    {
        HideFooter();
        HideHeader();
    }

    public bool IsShowFooter()
    {
        return Footer.IsShow();
    }

    //========================================================

    // やおよろず情報表示
    public void ShowYaorozuDetail( QuestCharacterData yaorozu, bool isHelper )
    {
        // Kept in a field so that OnEnable can resume it if the HUD is disabled before the player
        // backs out; the callback clears the field.
        showYaorozuDetailCoroutine_ = WaitForShowYaorozuDetail( yaorozu , isHelper );

        this.StartCoroutine(showYaorozuDetailCoroutine_,
            () => showYaorozuDetailCoroutine_ = null
        );
    }

    IEnumerator WaitForShowYaorozuDetail( QuestCharacterData yaorozu , bool isHelper )
    {
        bool isTutorial = false;

        if (MapBody.Available)
        {
            SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.YaorozuDetail;
            isTutorial = MapTutorialManager.IsYaorozuDetailTutorial;
        }

        MenuYaorozuDetail.Mode yaorozuDetailMode = MenuYaorozuDetail.Mode.Default;

        if (isHelper)
        {
            yaorozuDetailMode = MenuYaorozuDetail.Mode.Simple;
        }

        // Tutorial mode overrides Simple, so a helper shown during the detail tutorial still opens
        // in Tutorial mode.
        if (isTutorial)
        {
            yaorozuDetailMode = MenuYaorozuDetail.Mode.Tutorial;
        }

        // A helper is wrapped in a new MenuCharacterData with -1 as the second argument, while an
        // owned character is looked up by its master id.
        if (isHelper)
        {
            YaorozuDetail.SetYaorozuData( new MenuCharacterData( yaorozu.CharaData , -1 ) , yaorozuDetailMode);
        }
        else
        {
            YaorozuDetail.SetOwnsYaorozuData(yaorozu.CharaData.MasterId, yaorozuDetailMode);
            
        }

        YaorozuDetail.SetActive(true);

        //つよさメニュー表示中だったら戻す
        SingletonBehaviour<MapCharacterStatusMenu>.Instance.CloseCharaStatus();

        // Blocks until the panel sets its back flag; clearing the flag right afterwards keeps the
        // next display from returning at once.
        yield return new WaitUntil(() => YaorozuDetail.IsBack);

        YaorozuDetail.ClearBackFlag();
        YaorozuDetail.SetActive(false);

        if (MapBody.Available)
        {
            SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
        }


        // Abilities are reloaded before subscribers are notified, so a subscriber sees the updated
        // abilities.
        QuestGameData game = MapBody.GetGameData();
        game.AbilityController.ReloadAbility(yaorozu, game);

        onCloseYaorozuDetail_.OnNext(yaorozu);
    }

    public IEnumerator ShowCautionDialog()
    {
        yield return CautionDialog.WaitForOpen2Close();
    }
    
    public void SetFooterTouchEnable(bool enable)
    {
        Footer.SetTouchEnable(enable);
    }

    public void SetCharaGuageSpeed(float speed)
    {
        Footer.SetCharaGuageSpeed(speed);
    }

    public void SetDefaultCharaGuageSpeed()
    {
        Footer.SetDefaultCharaGuageSpeed();
    }
}
