/*
 * Runs a modal purchase dialog for one item of a map action-point shop. Initialize wires the
 * buttons and must run first, and SetUp stores the action point ids that are later sent with the
 * request. Open stores the item, works out how many units may still be bought, fills the counter
 * and price texts, then starts the OnOpen coroutine. OnOpen plays "In" and waits until a footer
 * button clears canInput_; if buy was chosen it sends the shop web request and reports a
 * successful purchase through the callback and the after dialog, then plays "Out" and hides
 * itself. The plus and minus buttons change buyNum_, and SetCalcParam recomputes the totals and
 * which buttons are enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MapActionShopBuyDialog : MonoBehaviour
{
    /// <summary>
    /// Immutable result of a successful purchase, passed to the open callback and to the after
    /// dialog. price_ is the unit price, num_ is the count bought, and reward_ comes from the
    /// server response.
    /// </summary>
    public class BuyInfo
    {
        public readonly MapShopItemData item_;
        public readonly int num_;
        public readonly int price_;
        public readonly Web.Reward reward_;

        public BuyInfo(MapShopItemData item, int num, int price, Web.Reward reward)
        {
            item_ = item;
            num_ = num;
            price_ = price;
            reward_ = reward;
        }
    }

    private Tapguard tapGuard_;
    private MapActionShopBuyAfterDialog afterDialog_;
    private MapActionShopCommonItem commonItemParts_;
    private MapActionShopEquipItem equipItemParts_;
    private MapActionShopItem currentItemParts_;
    private MapShopItemData itemData_;
    private int price_;
    private int buyLimitNum_;
    /// <summary>
    /// True while the dialog accepts clicks. Every button subscription filters on it, and OnOpen
    /// waits for it to turn false to learn that buy or cancel was chosen.
    /// </summary>
    private bool canInput_;
    /// <summary>
    /// Set by the footer click that ends input, true for buy and false for cancel, and read by
    /// OnOpen after its wait.
    /// </summary>
    private bool isBuy_;
    private int actionPointId_;
    private int actionPointUniqueId_;
    /// <summary>
    /// The text's original colour, captured in Initialize so SetCalcParam can switch back from red.
    /// </summary>
    private Color normalStockZennyColor_;
    private readonly Color MinusStockZennyColor = Color.red;
    /// <summary>
    /// Number of units to buy; it is reset to 1 on every open and kept between 1 and buyLimitNum_
    /// by the counter.
    /// </summary>
    private int buyNum_ = 1;
    private CachedComponentFinder<Animator> cachedAnimator_ =
        new CachedComponentFinder<Animator>(string.Empty);

    private Animator CachedAnimator
    {
        get { return cachedAnimator_.GetComponent(transform); }
    }

    private CachedComponentFinder<Transform> cachedItemTransform_ =
        new CachedComponentFinder<Transform>("ContentSpace/ItemSpace/PosProduct");

    private Transform ItemTransform
    {
        get { return cachedItemTransform_.GetComponent(transform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedStockTitleText_ =
        new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/ItemSpace/LimitGroup/TextLabel");

    private TextMeshProUGUI StockTitleText
    {
        get { return cachedStockTitleText_.GetComponent(transform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedBuyLimitNumText_ =
        new CachedComponentFinder<TextMeshProUGUI>(
            "ContentSpace/ItemSpace/LimitGroup/TextLabel/TextCount");

    private TextMeshProUGUI BuyLimitNumText
    {
        get { return cachedBuyLimitNumText_.GetComponent(transform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedBuyNumText_ =
        new CachedComponentFinder<TextMeshProUGUI>(
            "ContentSpace/Counter/Number/TextCount");

    private TextMeshProUGUI BuyNumText
    {
        get { return cachedBuyNumText_.GetComponent(transform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedSumPriceText_ =
        new CachedComponentFinder<TextMeshProUGUI>(
            "ContentSpace/TotalPriceGroup/ValGroup/TextVal");

    private TextMeshProUGUI SumPriceText
    {
        get { return cachedSumPriceText_.GetComponent(transform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedStockZennyText_ =
        new CachedComponentFinder<TextMeshProUGUI>(
            "ContentSpace/AfterZennyGroup/ValGroup/TextVal");

    private TextMeshProUGUI StockZennyText
    {
        get { return cachedStockZennyText_.GetComponent(transform); }
    }

    private CachedComponentFinder<ExButton> cachedAddButton_ =
        new CachedComponentFinder<ExButton>("ContentSpace/Counter/BtnPlus");

    private ExButton AddButton
    {
        get { return cachedAddButton_.GetComponent(transform); }
    }

    private CachedComponentFinder<ExButton> cachedSubButton_ =
        new CachedComponentFinder<ExButton>("ContentSpace/Counter/BtnMinus");

    private ExButton SubButton
    {
        get { return cachedSubButton_.GetComponent(transform); }
    }

    private CachedComponentFinder<Button> cachedBuyButton_ =
        new CachedComponentFinder<Button>(
            "Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");

    private Button BuyButton
    {
        get { return cachedBuyButton_.GetComponent(transform); }
    }

    private CachedComponentFinder<ExButton> cachedCancelButton_ =
        new CachedComponentFinder<ExButton>(
            "Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel");

    private ExButton CancelButton
    {
        get { return cachedCancelButton_.GetComponent(transform); }
    }

    private QuestGameData GameData
    {
        get { return MapBody.IsValid ? MapBody.Instance.GameData : null; }
    }

    public void Initialize(Tapguard tapGuard, MapActionShopBuyAfterDialog afterDialog)
    {
        tapGuard_ = tapGuard;
        afterDialog_ = afterDialog;

        // The Where filters drop clicks once a footer button has ended input, so a second tap
        // during the close animation does nothing.
        BuyButton
            .OnClickAsObservable()
            .Where(_ => canInput_)
            .Subscribe(_ => OnClickFooter(true));

        CancelButton
            .OnClickAsObservable()
            .Where(_ => canInput_)
            .Subscribe(_ => OnClickFooter(false));

        // The plus and minus buttons hook ExButton's OnRepeat event rather than a plain click.
        AddButton
            .OnRepeat.AsObservable()
            .Where(_ => canInput_)
            .Subscribe(_ => OnClickCounter(1));

        SubButton
            .OnRepeat.AsObservable()
            .Where(_ => canInput_)
            .Subscribe(_ => OnClickCounter(-1));

        CancelButton.SetButtonSE(ExButton.SEType.Cancel);
        AddButton.SetButtonSE(ExButton.SEType.Click);
        SubButton.SetButtonSE(ExButton.SEType.Click);

        // This must be read before SetCalcParam ever recolours the text, which is why it happens
        // here and not in Open.
        normalStockZennyColor_ = StockZennyText.color;

        // The dialog starts hidden; Open shows it and OnOpen hides it again at the end.
        CachedAnimator.gameObject.SetActive(false);
    }

    public void SetUp(int actionPointId, int actionPointUniqueId)
    {
        actionPointId_ = actionPointId;
        actionPointUniqueId_ = actionPointUniqueId;
    }

    public void Open(MapShopItemData itemData, int price,
        float priceCoef, Action<BuyInfo> onFinished)
    {
        // In the tutorial the cancel button is disabled so only buying is possible, and nothing
        // here turns it back on.
        if (MapTutorialManager.IsTutorial)
            TutorialSetting();
        
        // A null item leaves the dialog closed, and the callback is never called.
        if (itemData != null)
        {
            itemData_ = itemData;

            // Remaining limit: for example, BuyLimitNum 5 with 2 already bought gives 3. A limit
            // of 0 or less means unlimited and falls back to the stack maximum. GameData is only
            // touched on the limited branch.
            buyLimitNum_ = (itemData_.BuyLimitNum <= 0) ?
                Singleton<PlayerDataMaximum>.Instance.stackItemMaximum :
                itemData_.BuyLimitNum - GameData.GetShopLimitNum(
                    itemData_.Type, itemData_.ItemId);

            price_ = price;
            CachedAnimator.gameObject.SetActive(true);
            SetDialogParam(priceCoef);
            // The callback is handed to the coroutine and only fires after a successful server
            // reply.
            StartCoroutine(OnOpen(onFinished));
        }
    }

    private void TutorialSetting()
    {
        CancelButton.interactable = false;
    }

    private IEnumerator OnOpen(Action<BuyInfo> onPurchased)
    {
        // This tap guard request is paired with SubRequest at the end of the coroutine, on both
        // the buy and cancel paths.
        tapGuard_.AddRequest();
        if (MapHud.IsValid)
            MapHud.Instance.ShowActionHeader(MapAbilityFilterType.Fee);
        canInput_ = true;
        yield return CachedAnimator.PlayUpdate("In");
        // Blocks until OnClickFooter sets canInput_ to false.
        yield return new WaitWhile(() => canInput_);

        BuyInfo buyInfo = null;
        if (isBuy_)
        {
            // When no map body is available, the key code sent is int.MaxValue.
            var keycode = MapBody.Available
                ? MapBody.Instance.Cache.GetActionKeyCode()
                : int.MaxValue;

            var request = new Web.RequestQuestActionShop
            {
                quest_id = MapBody.GetQuestID(),
                action_point_id = actionPointId_,
                shop_id = itemData_.ShopId,
                sells_id = itemData_.MasterData.sellsId_,
                item_id = itemData_.MasterData.itemId_,
                item_num = buyNum_,
                action_point_keycode = keycode
            };

            Web.ResponseQuestActionShop response = null;
            // RequestShop is yielded, so its callback has set response before the error check
            // below.
            yield return MapBody.Instance.ActionWebRequester.RequestShop(
                actionPointUniqueId_, request, r => response = r);

            // On a failed request buyInfo stays null, so neither the callback nor the after dialog
            // runs, but the dialog still closes normally.
            if (!MapBody.Instance.ActionWebRequester.LastRequestError)
            {
                buyInfo = new BuyInfo(itemData_, buyNum_, price_, response.rewards);

                AudioManager.PlaySe(Se.SMoney);
                // The local save only happens when a callback is present.
                if (onPurchased != null)
                {
                    onPurchased(buyInfo);

                    if (MapBody.Available)
                        MapBody.Instance.Cache.LocalSave();
                }
            }
        }

        // "Out" finishes before the after dialog opens, so the two are never shown at the same
        // time.
        yield return CachedAnimator.PlayUpdate("Out");

        if (buyInfo != null)
        {
            afterDialog_.SetUp(buyInfo);
            // Waits for the after dialog to open and close before the tap guard is released.
            yield return afterDialog_.WaitForOpen2Close();
        }

        if (MapHud.IsValid)
            MapHud.Instance.ShowActionHeader(MapAbilityFilterType.Fee);
        tapGuard_.SubRequest();
        CachedAnimator.gameObject.SetActive(false);
    }

    private void SetDialogParam(float priceCoef)
    {
        // Every open starts at one unit, whatever was bought last time.
        buyNum_ = 1;

        if (itemData_ != null)
        {
            // Equipment and other items use different plates. The previous plate is hidden so that
            // only the one for this item's type stays visible.
            if (currentItemParts_ != null)
                currentItemParts_.SetActive(false);
            currentItemParts_ = GetCurrentShopItem(itemData_.Type);
            currentItemParts_.SetActive(true);
            // The plate gets a null callback because this dialog, not the plate, reports
            // purchases.
            currentItemParts_.SetUp(itemData_, priceCoef, null);

            // Chooses between two stock labels; the first is used for a synced map item in a
            // multiplayer quest.
            var isMapSyncItem = (itemData_.Type == ItemType.MapItem)
                && MapMultiController.IsSyncMapItem(itemData_.ItemId)
                && MapBody.IsMultiQuest;

            StockTitleText.text = isMapSyncItem ? "共有在庫数" : "在庫数";
            // Unlimited items show an infinity sign instead of the stack maximum that was stored
            // as buyLimitNum_.
            BuyLimitNumText.text = (itemData_.BuyLimitNum <= 0)
                ? " ∞ " : buyLimitNum_.ToString();
        }
        SetCalcParam();
    }

    private void SetCalcParam()
    {
        // Worked example: a unit price of 100, buyNum_ 3 and 250 zenny give a total of 300 and a
        // stockZenny of -50. This is shown as 0 in red, and buy is disabled.
        var price = price_ * buyNum_;
        var stockZenny = LoadUserData.Player.Zenny - price;
        // Only the displayed value is clamped between 0 and the zenny maximum; the raw value still
        // decides the colour and the buy button.
        var stockZennyText = Mathf.Clamp(stockZenny, 0, Singleton<PlayerDataMaximum>.Instance.zennyMaximum);

        if (itemData_ != null)
        {
            BuyNumText.text = buyNum_.ToString();
            // The plate shows the possession count as it would be after buying buyNum_ units.
            currentItemParts_.UpdateText(buyNum_);
            SumPriceText.text = price.ToString();
            StockZennyText.text = stockZennyText.ToString();
            StockZennyText.color = (stockZenny >= 0)
                ? normalStockZennyColor_ : MinusStockZennyColor;
        }

        // Plus is enabled only when one more unit stays within the limit and is affordable. In the
        // example, 4 × 100 = 400 exceeds 250, so it is off.
        AddButton.interactable = (buyNum_ + 1) <= buyLimitNum_
            && ((buyNum_ + 1) * price_) <= LoadUserData.Player.Zenny;

        SubButton.interactable = (buyNum_ > 1);
        BuyButton.interactable = (stockZenny >= 0);
    }

    private void OnClickFooter(bool isBuy)
    {
        isBuy_ = isBuy;
        canInput_ = false;
    }

    private void OnClickCounter(int addNum)
    {
        // Clamped so that a held button cannot push the count past the limit or below one.
        buyNum_ = Mathf.Clamp(buyNum_ + addNum, 1, buyLimitNum_);
        SetCalcParam();
    }

    /// <summary>
    /// Accepts exactly five item types: equipment, materials, map items, war tickets and lottery
    /// cards.
    /// </summary>
    private bool IsValidBuyItemType(ItemType type)
    {
        switch (type)
        {
            case ItemType.Equip:
            case ItemType.Material:
            case ItemType.MapItem:
            case ItemType.WarTicket:
            case ItemType.LotteryCard:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Creates the parts objects lazily, one for equipment and one shared by every other type, and
    /// reuses them on later opens. They get a null dialog, which puts them in preview mode with
    /// their own buy button disabled.
    /// </summary>
    private MapActionShopItem GetCurrentShopItem(ItemType type)
    {
        if (type == ItemType.Equip)
        {
            if (equipItemParts_ != null)
                return equipItemParts_;
            equipItemParts_ = new MapActionShopEquipItem(ItemTransform, null);
            return equipItemParts_;
        }

        if (commonItemParts_ != null)
            return commonItemParts_;
        commonItemParts_ = new MapActionShopCommonItem(ItemTransform, null);
        return commonItemParts_;
    }
}
