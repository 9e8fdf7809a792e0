/*
 * Base class for shop item plates, working in one of two modes depending on whether a dialog is
 * passed in. With a dialog, the plate is a list entry: clicking it opens that dialog for its item,
 * and its button follows the purchase limit. Without one, it is a preview inside the dialog, with
 * its button disabled and its count labelled as the count after purchase. SetUp must run before
 * UpdateText, OnBuyItem or Buyable, since they read itemData_. Subclasses fill in their own texts
 * in SetUpParts.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class MapActionShopItem
{
    private MapShopItemData itemData_;
    private int price_;
    private float priceCoef_;
    private Action<MapActionShopBuyDialog.BuyInfo> onPurchased_;
    private MapActionShopBuyDialog dialog_;
    private GameObject object_;

    public MapActionShopItem(Transform parent, string prefabName, MapActionShopBuyDialog dialog)
    {
        dialog_ = dialog;
        object_ = UnityEngine.Object.Instantiate(ResourceLoader.Load(prefabName,
            ResourceLoader.DataFolder.Root), parent, false) as GameObject;
        // icon_ comes from a field initializer, so it already exists when the constructor body
        // runs.
        icon_.Initialize(Icon);

        if (IsListInstantiate)
        {
            // The lambda reads itemData_, price_ and priceCoef_ at click time, so the dialog opens
            // with the values from the latest SetUp. OnBuyItem becomes the dialog's purchase
            // callback.
            BuyButton.onClick.AddListener(() => dialog_.Open(itemData_, price_, priceCoef_, OnBuyItem));
        }
        else
        {
            BuyButton.enabled = false;
        }
    }

    protected Transform ItemTransform
    {
        get { return object_.transform; }
    }

    private CachedComponentFinder<TextMeshProUGUI> cacheStockNum_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/PossessionGroup/TextCount");
    private TextMeshProUGUI StockNumText
    {
        get { return cacheStockNum_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cacheStockNumName_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/PossessionGroup/TextCount/TextLabel");

    private TextMeshProUGUI StockNumNameText
    {
        get { return cacheStockNumName_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<Button> cachedBuyButton_ =
        new CachedComponentFinder<Button>("Size");
    private Button BuyButton
    {
        get { return cachedBuyButton_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<Transform> cachedIcon_ =
        new CachedComponentFinder<Transform>("Size/Normal/IconGroup/PosIcon");
    private Transform Icon
    {
        get { return cachedIcon_.GetComponent(ItemTransform); }
    }

    private ItemIcon icon_ = new ItemIcon();

    public void SetUp(MapShopItemData itemData, float priceCoef,
        Action<MapActionShopBuyDialog.BuyInfo> onPurchased)
    {
        onPurchased_ = onPurchased;
        itemData_ = itemData;
        // The unit price is floored; for example, a coefficient of 0.9 on a price of 105 gives 94.
        price_ = (int)Mathf.Floor(priceCoef * itemData.Price);
        priceCoef_ = priceCoef;
        icon_.SetItem(itemData.Type, itemData.ItemData);
        if (!IsListInstantiate)
        {
            StockNumNameText.text = "購入後所持数";
        }

        SetUpParts(itemData, price_);
        UpdateText();
        SetActive(true);
    }

    /// <summary>
    /// Shows owned stock plus addStockNum, clamped between 0 and the display maximum; stock 98 with
    /// addStockNum 5 and a maximum of 99 shows 99.
    /// </summary>
    public void UpdateText(int addStockNum = 0)
    {
        var maxDisplayNum = LoadUserData.User.MaxDisplayNum(
            itemData_.Type, itemData_.ItemId);
        var num = Mathf.Clamp(LoadUserData.User.GetItemStockNum(
            itemData_.Type, itemData_.ItemId) + addStockNum, 0, maxDisplayNum);
        StockNumText.text = num.ToString();
        if (IsListInstantiate)
        {
            // For a limited item, buying stays enabled only while the bought count is below the
            // limit; for example, a limit of 3 with 3 bought disables it. Without GameData, or
            // with no limit, it is enabled.
            if (GameData != null && itemData_.BuyLimitNum > 0)
            {
                if ((itemData_.BuyLimitNum - GameData.GetShopLimitNum(
                    itemData_.Type, itemData_.ItemId) <= 0))
                {
                    BuyButton.interactable = false;
                }
                else
                {
                    BuyButton.interactable = true;
                }
            }
            else
            {
                BuyButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Forwards the purchase, then adds the bought count to the shop limit tally for limited items.
    /// It then refreshes so the button reflects the new tally.
    /// </summary>
    private void OnBuyItem(MapActionShopBuyDialog.BuyInfo buyInfo)
    {
        if (onPurchased_ != null)
        {
            onPurchased_(buyInfo);
        }
        
        if (GameData != null && buyInfo.item_.BuyLimitNum > 0)
        {
            GameData.AddShopLimitNum(itemData_.Type, itemData_.ItemId, buyInfo.num_, true);
        }

        UpdateText();
    }

    protected abstract void SetUpParts(MapShopItemData itemData, int price);

    private bool IsListInstantiate
    {
        get { return dialog_ != null; }
    }

    private QuestGameData GameData
    {
        get { return MapBody.IsValid ? MapBody.Instance.GameData : null; }
    }

    public bool Buyable
    {
        get
        {
            // True when there is no game data, when the item has no limit, or when fewer units
            // than the limit have been bought.
            return (GameData == null || itemData_.BuyLimitNum <= 0 || itemData_.BuyLimitNum >
                GameData.GetShopLimitNum(itemData_.Type, itemData_.ItemId));
        }
    }

    public void SetActive(bool active)
    {
        object_.SetActive(active);
    }

    public bool IsActive()
    {
        return object_.activeSelf;
    }

    public void SetAsLastSibling()
    {
        ItemTransform.SetAsLastSibling();
    }
}
