/*
 * Shop item plate for non-equipment items; it loads its plate prefab through the base class and
 * fills in the name, description and price.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MapActionShopCommonItem : MapActionShopItem
{
    /// <summary>
    /// Resource path handed to the base constructor, which instantiates it under the given parent.
    /// </summary>
    private const string prefabName = "UI/Map/ActionPoint/ActionPointWindowShopItemPlate";

    public MapActionShopCommonItem(Transform parent, MapActionShopBuyDialog dialog) :
        base(parent, prefabName, dialog)
    {
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedName_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/NameGroup/TextName");

    private TextMeshProUGUI NameText
    {
        get { return cachedName_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedDescription_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/TextDescription");

    private TextMeshProUGUI DescriptionText
    {
        get { return cachedDescription_.GetComponent(ItemTransform); }

    }

    private CachedComponentFinder<TextMeshProUGUI> cachePrice_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/PriceGroup/TextVal");

    private TextMeshProUGUI PriceText
    {
        get { return cachePrice_.GetComponent(ItemTransform); }
    }

    /// <summary>
    /// Called from the base SetUp with the price already scaled by the coefficient and floored.
    /// </summary>
    protected override void SetUpParts(MapShopItemData itemData, int price)
    {
        NameText.text = itemData.Name;
        DescriptionText.text = itemData.Description;
        PriceText.text = price.ToString();
    }
}
