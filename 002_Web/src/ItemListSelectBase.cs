/*
 * Shows the player's items as a grid of icon plates, split into four tabs. Switching to an
 * available tab records it, stops any running load and starts a coroutine that enumerates that
 * tab's loaders lazily. The coroutine requests images in batches the size of the grid's constraint
 * count and spawns plates only once a whole batch has its images. Subclasses decide which tabs are
 * available and what a click shows, and may override where each item list comes from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using starling;

public abstract class ItemListSelectBase : MonoBehaviour {
    #region 参照するコンポーネントの定義
    /// <summary>
    /// The scroll view is found by path relative to this component and cached for later calls.
    /// </summary>
    private CachedComponentFinder<ScrollRect> cachedItemListScroll_ = new CachedComponentFinder<ScrollRect>("PosItemListScroll/ItemListScroll/scroll/");
    private ScrollRect ItemListScroll { get { return cachedItemListScroll_.GetComponent(transform); } }

    /// <summary>
    /// The empty path makes the grid layout come from the scroll content object itself.
    /// </summary>
    private CachedComponentFinder<GridLayoutGroup> cachedItemListLayout_ = new CachedComponentFinder<GridLayoutGroup>(string.Empty);
    private GridLayoutGroup ItemListLayout { get { return cachedItemListLayout_.GetComponent(ItemListScroll.content); } }
    #endregion

    #region タブの定義
    protected enum Tab {
        Use,
        Quest,
        Material,
        Valuable,
    };
    protected const Tab firstTab_ = Tab.Use;

    private Dictionary<Tab, Toggle> cachedTabToggles_;
    protected Tab lastLoadTab_;

    // Key(Tab) -> Value(Toggle)
    protected Dictionary<Tab, Toggle> GetTabToggles() {
        // Built once on first call; later calls return the same dictionary.
        if (cachedTabToggles_ != null) {
            return cachedTabToggles_;
        }

        cachedTabToggles_ = new Dictionary<Tab, Toggle>();
        var btnString = "ToggleBtn";
        foreach (var tab in EnumEx.GetValues<Tab>()) {
            // The enum name builds the child path, e.g. Tab.Material looks for
            // "ToggleBtn/MaterialBtn", so each tab needs a toggle named this way.
            var toggle = transform.GetChildComponent<Toggle>(string.Format("{0}/{1}Btn", btnString, tab));
            cachedTabToggles_.Add(tab, toggle);
        }
        return cachedTabToggles_;
    }
    #endregion

    #region イベントトグルの定義
    private ToggleEventComponent[] cachedToggleEvents_;
    protected ToggleEventComponent[] ToggleEvents { 
        get { 
            // Searched once on first access; toggle events added to children later are not picked
            // up.
            return cachedToggleEvents_ ?? (cachedToggleEvents_ = GetComponentsInChildren<ToggleEventComponent>());
        }
    }
    #endregion
    
    #region タブ切り替え
    /// <summary>
    /// Map item types not listed here fall back to the Use tab. Material is never returned, because
    /// materials come from their own list rather than from map items.
    /// </summary>
    protected static Tab TabType(MapItemType self) {
        switch(self) {
        case MapItemType.HpHeal:
        case MapItemType.SpHeal:
        case MapItemType.HpSpHeal:
        case MapItemType.Mining:
        case MapItemType.Fishing:
        case MapItemType.InsectCatch:
        case MapItemType.HoleDig:
        case MapItemType.TreasureBoxKey:
        case MapItemType.Variable:
        case MapItemType.CreateAp:
            return Tab.Use;

        case MapItemType.Quest:
        case MapItemType.MapPiece:
        case MapItemType.QuestVariable:
        case MapItemType.QuestCreateAp:
            return Tab.Quest;

        case MapItemType.KeyItem:
            return Tab.Valuable;
        }

        return Tab.Use;
    }
    #endregion

    private CachedGameObject iconPrefab_ = ItemIconUtility.CreateItemStackIconCache();
    private ActivatableStorage<ItemListIconPlate> Storage { get; set; }
    private IEnumerator LoadingCoroutine { get; set; }

    protected virtual void Awake() {
        // Storage calls this factory for new plates, creating them under the scroll content so the
        // grid layout arranges them.
        Storage = new ActivatableStorage<ItemListIconPlate>(() => {
            return new ItemListIconPlate(iconPrefab_.Instantiate(ItemListScroll.content, false, true));
        }, -1);
        // This runs in Awake and calls the abstract IsAvailableTab, so overrides must work before
        // Start.
        SetTabsActive();
    }

    protected virtual void Start() {
        InitTabChangeListener();
    }

    protected virtual void OnEnable() {
        // Re-fires every child toggle event each time this object is enabled.
        foreach (var toggleEvent in ToggleEvents) {
            toggleEvent.ToggleEvent();
        }
    }

    protected virtual void InitTabChangeListener() {
        // The Use tab is loaded straight away, without waiting for a toggle change.
        LoadTab(Tab.Use);
        var tabToggles = GetTabToggles();
        // Unavailable tabs get no subscription, so their toggles never trigger a load.
        foreach (var tab in EnumEx.GetValues<Tab>().Where(x => IsAvailableTab(x))) {
            tabToggles[tab]
                .OnValueChangedAsObservable()
                .DistinctUntilChanged()
                .Where(a => a)
                .Subscribe(_ => {
                    LoadTab(tab);
                })
                ;
        }
    }
    
    private void LoadTab(Tab tab) {
        // Recorded first so that ReloadLastTab repeats this tab.
        lastLoadTab_ = tab;
        // The previous load is stopped so two coroutines never spawn plates into the same storage.
        StopLoading();
        LoadingCoroutine = LoadIcons(GetIconLoaders(tab));
        // The callback clears LoadingCoroutine, so StopLoading has nothing to stop after a load
        // ends.
        this.StartCoroutine(LoadingCoroutine, () => LoadingCoroutine = null);
    }

    protected void SetTabsActive() {
        var tabToggles = GetTabToggles();
        foreach (var tab in EnumEx.GetValues<Tab>()) {
            tabToggles[tab].gameObject.SetActive(IsAvailableTab(tab));
            // Only the Use tab starts switched on, matching the tab that InitTabChangeListener
            // loads.
            tabToggles[tab].isOn = (tab == Tab.Use);
        }
    }

    private IEnumerable<ItemIconLoader> GetIconLoaders(Tab tab) {
        switch (tab) {
        case Tab.Use:
            return GetConsumeTabItems();

        case Tab.Material:
            return GetMaterialTabItems();

        case Tab.Quest:
            return GetQuestTabItems();

        case Tab.Valuable:
            return GetValuableTabItems();
        }

        // Reached only for a value outside the four tabs; it shows an empty list.
        return Enumerable.Empty<ItemIconLoader>();
    }

    #region アイテムローダー
    protected virtual IEnumerable<ItemIconLoader> GetConsumeTabItems() {
        // Zero-count items are dropped here; LoadIcons also skips them as a second guard.
        foreach (var item in GetMapItems().Where(m => TabType(m.Type) == Tab.Use && m.Num > 0)) {
            yield return new MapItemItemIconLoader(item, GetOnClick(item));
        }
    }

    protected virtual IEnumerable<ItemIconLoader> GetQuestTabItems() {
        foreach (var item in GetMapItems().Where(m => TabType(m.Type) == Tab.Quest && m.Num > 0)) {
            yield return new MapItemItemIconLoader(item, GetOnClick(item));
        }
    }

    protected virtual IEnumerable<ItemIconLoader> GetMaterialTabItems() {
        foreach (var mat in GetMaterials().Where(m => m.Count > 0)) {
            yield return new MaterialItemIconLoader(mat, GetOnClick(mat));
        }
    }

    protected virtual IEnumerable<ItemIconLoader> GetValuableTabItems() {
        // The Valuable tab lists key items first, then lottery cards, war tickets and present
        // items, in that order.
        foreach (var item in GetMapItems().Where(m => TabType(m.Type) == Tab.Valuable && m.Num > 0)) {
            yield return new MapItemItemIconLoader(item, GetOnClick(item));
        }

        foreach (var card in GetLotteryCards().Where(l => l.Count > 0)) {
            yield return new LotteryCardItemIconLoader(card, GetOnClick(card));
        }
        foreach (var warTicket in GetWarTickets().Where(l => l.Count > 0)) {
            yield return new WarTicketItemIconLoader(warTicket, GetOnClick(warTicket));
        }
        // Present items are not filtered by count here; LoadIcons skips any with Num of 0 or less.
        foreach (var presentItem in GetPresentItem()) {
            yield return new PresentItemIconLoader(presentItem, GetOnClick(presentItem));
        }
    }

    protected class MapItemItemIconLoader : ItemIconLoader {
        private MenuImageHolderData holder_;

        public MapItemItemIconLoader(MapItemData item, Action<ItemListIconPlate> onclick) : base(item.Num, onclick) {
            // The holder is built once from the item's icon, so every CreateImageHolder call
            // returns this same holder.
            holder_ = new MenuImageHolderData();
            holder_.SetImage(item.Icon);
        }

        public override MenuImageHolderData CreateImageHolder() {
            return holder_;
        }
    }

    protected class MaterialItemIconLoader : ItemIconLoader {
        private MenuMaterialData material_;
        
        public MaterialItemIconLoader(MenuMaterialData material, Action<ItemListIconPlate> onclick) : base(material.Count, onclick){
            material_ = material;
        }

        public override MenuImageHolderData CreateImageHolder() {
            // Each call asks the material for its image with the async load type; LoadIcons calls
            // it once per loader.
            return material_.GetItemImage(MenuImageLoadType.Async);
        }
    }

    protected class LotteryCardItemIconLoader : ItemIconLoader {
        private MenuLotteryCardData lotteryCard_;

        public LotteryCardItemIconLoader(MenuLotteryCardData card, Action<ItemListIconPlate> onclick) : base(card.Count, onclick){
            lotteryCard_ = card;
        }

        public override MenuImageHolderData CreateImageHolder() {
            return lotteryCard_.GetItemImage(MenuImageLoadType.Async);
        }
    }

    protected class WarTicketItemIconLoader : ItemIconLoader {
        private MenuWarTicketData warTicket_;

        public WarTicketItemIconLoader(MenuWarTicketData warTicket, Action<ItemListIconPlate> onclick) : base(warTicket.Count, onclick) {
            warTicket_ = warTicket;
        }

        public override MenuImageHolderData CreateImageHolder() {
            return warTicket_.GetItemImage(MenuImageLoadType.Async);
        }
    }

    protected class PresentItemIconLoader : ItemIconLoader {
        private MenuPresentItemData presentItem_;

        public PresentItemIconLoader(MenuPresentItemData presentItem, Action<ItemListIconPlate> onclick) : base(presentItem.Count, onclick) {
            presentItem_ = presentItem;
        }

        public override MenuImageHolderData CreateImageHolder() {
            return presentItem_.GetItemImage(MenuImageLoadType.Async);
        }
    }

    /// <summary>
    /// Holds the count shown on the plate and the click handler passed to Setup; subclasses only
    /// supply the image holder.
    /// </summary>
    protected abstract class ItemIconLoader {
        public int Num { get; private set; }
        public Action<ItemListIconPlate> OnClick { get; private set; }
        public ItemIconLoader(int num, Action<ItemListIconPlate> onclick) {
            Num = num;
            OnClick = onclick;
        }

        public abstract MenuImageHolderData CreateImageHolder();
    }
    #endregion

    /// <summary>
    /// These sources read the loaded user data; subclasses can override them to show a different
    /// set of items.
    /// </summary>
    protected virtual IEnumerable<MapItemData> GetMapItems() {
        return LoadUserData.User.MapItemList.Values;
    }
    protected virtual IEnumerable<MenuMaterialData> GetMaterials() {
        return LoadUserData.User.MaterialList.Values;
    }
    protected virtual IEnumerable<MenuLotteryCardData> GetLotteryCards() {
        return LoadUserData.User.LotteryCardList.Values;
    }
    protected virtual IEnumerable<MenuWarTicketData> GetWarTickets() {
        return LoadUserData.User.WarTicketList.Values;
    }
    protected virtual IEnumerable<MenuPresentItemData> GetPresentItem() {
        return LoadUserData.User.PresentItemList.Values;
    }

    protected virtual Action<ItemListIconPlate> GetOnClick(MenuMaterialData item) {
        // The closure keeps the item itself, so ShowDetail receives the count as it is at click
        // time, not at load time.
        return (ItemListIconPlate icon) => {
            ShowDetail(icon, item.MasterData.materialName_, item.MasterData.description_, item.Count);
        };
    }

    protected virtual Action<ItemListIconPlate> GetOnClick(MenuLotteryCardData item) {
        return (ItemListIconPlate icon) => {
            ShowDetail(icon, item.MasterData.name_, item.MasterData.description_, item.Count);
        };
    }

    protected virtual Action<ItemListIconPlate> GetOnClick(MenuWarTicketData item) {
        return (ItemListIconPlate icon) => {
            ShowDetail(icon, item.MasterData.name_, item.MasterData.description_, item.Count);
        };
    }

    protected virtual Action<ItemListIconPlate> GetOnClick(MenuPresentItemData item) {
        return (ItemListIconPlate icon) => {
            ShowDetail(icon, item.MasterData.name_, item.MasterData.description_, item.Count);
        };
    }

    protected virtual Action<ItemListIconPlate> GetOnClick(MapItemData item) {
        return (ItemListIconPlate icon) => {
            ShowDetail(icon, item.MasterData.Name, item.MasterData.Description, item.Num);
        };
    }

    private IEnumerator LoadIcons(IEnumerable<ItemIconLoader> items) {
        // Plates from the previous tab are recalled before any new ones are spawned.
        Storage.RecallAll();
        // A vertical normalized position of 1 scrolls the list back to the top.
        ItemListScroll.verticalNormalizedPosition = 1.0f;
        // The batch size equals the grid's constraint count. With a count of 4 and 10 items,
        // plates appear in batches of 4, 4 and then 2.
        var concurrentLoadNum = ItemListLayout.constraintCount;
        var waitingIcons = new Queue<Pair<ItemIconLoader, MenuImageHolderData>>();
        foreach (var item in items) {
            if (item.Num <= 0) continue;
            // The image request starts when the loader is queued, so all images in a batch load
            // together.
            waitingIcons.Enqueue(new Pair<ItemIconLoader, MenuImageHolderData>(item, item.CreateImageHolder()));
            if (waitingIcons.Count >= concurrentLoadNum) {
                yield return WaitForSpawnIcon(Storage, waitingIcons);
            }
        }
        // Spawns the last, partial batch left after the loop.
        if (waitingIcons.Any()) {
            yield return WaitForSpawnIcon(Storage, waitingIcons);
        }
    }

    private IEnumerator WaitForSpawnIcon(ActivatableStorage<ItemListIconPlate> storage, Queue<Pair<ItemIconLoader, MenuImageHolderData>> queue) {
        // Waits until every holder in the batch has its image. Plates are then spawned in queue
        // order, so the grid keeps the enumeration order.
        yield return new WaitWhile(() => queue.Any(x => !x.Second.IsSetImage));
        while (queue.Any()) {
            var item = queue.Dequeue();
            storage.Spawn().Setup(item.Second.Image, item.First.Num, item.First.OnClick);
        }
    }

    public void ReloadLastTab() {
        // Before any tab has loaded, lastLoadTab_ holds Tab.Use, the first enum value.
        LoadTab(lastLoadTab_);
    }

    public void StopLoading() {
        // Plates already spawned stay on screen; only the remaining batches are abandoned.
        if (LoadingCoroutine != null) {
            StopCoroutine(LoadingCoroutine);
        }
        LoadingCoroutine = null;
    }

    /// <summary>
    /// Subclasses supply the detail display and the tab availability used by SetTabsActive and
    /// InitTabChangeListener.
    /// </summary>
    protected abstract void ShowDetail(ItemListIconPlate icon, string name, string description, int num);
    protected abstract bool IsAvailableTab(Tab tab);
}
