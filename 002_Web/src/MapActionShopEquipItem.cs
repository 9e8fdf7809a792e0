/*
 * Shop item plate for equipment. On construction it adds an ability label and an element icon
 * inside the instantiated plate. SetUpParts fills in the name and price, and, when the item data
 * is equipment data, the HP, SP, attack, hit count, ability name and matching element icon. The
 * stock count, item icon and buy button are handled by the base class.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapActionShopEquipItem : MapActionShopItem
{
    private const string prefabName = "UI/Map/ActionPoint/ActionPointWindowShopEquipPlate";

    public MapActionShopEquipItem(Transform parent, MapActionShopBuyDialog dialog) :
        base(parent, prefabName, dialog)
    {
        // The body can use Ability and ElementTransform because the base constructor has already
        // instantiated the plate. This class's field initializers, including the ability prefab
        // cache, run even before that.
        var abilityGo = UnityEngine.Object.Instantiate(cacheAbilityPrefab_.I, Ability, false);
        // The label and the image are looked up once here and kept, since SetUpParts only rewrites
        // their content.
        abilityText_ = abilityGo.transform.GetChildComponent<TextMeshProUGUI>("Text");

        var elementObj = UnityEngine.Object.Instantiate(
            EquipmentIconUtility.ElementIconPrefab, ElementTransform, false);
        elementImage_ = elementObj.transform.GetChildComponent<Image>("Normal/Icon");
        ItemIcon.FillScale(ElementTransform, elementObj.transform);
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedName_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/NameGroup/TextName");

    private TextMeshProUGUI NameText
    {
        get { return cachedName_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<Transform> cachedElement_ =
        new CachedComponentFinder<Transform>("Size/Normal/NameGroup/PosElementIcon");

    private Transform ElementTransform
    {
        get { return cachedElement_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedHpText_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/Hp/Body/Count");

    private TextMeshProUGUI HpText
    {
        get { return cachedHpText_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedSpText_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/Sp/Body/Val");

    private TextMeshProUGUI SpText
    {
        get { return cachedSpText_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedAtkText_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/Atk/Body/Val");

    private TextMeshProUGUI AtkText
    {
        get { return cachedAtkText_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedHitNumText_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/Hit/Body/Val");

    private TextMeshProUGUI HitNumText
    {
        get { return cachedHitNumText_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<Transform> cachedAbility_ =
        new CachedComponentFinder<Transform>("Size/Normal/DescriptionGroup/PosAbility");

    private Transform Ability
    {
        get { return cachedAbility_.GetComponent(ItemTransform); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachePrice_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/PriceGroup/TextVal");

    private TextMeshProUGUI PriceText
    {
        get { return cachePrice_.GetComponent(ItemTransform); }
    }

    private starling.CachedGameObject cacheAbilityPrefab_ =
        new starling.CachedGameObject("UI/Map/ActionPoint/Ability");

    /// <summary>
    /// Label inside the ability object created in the constructor.
    /// </summary>
    private TextMeshProUGUI abilityText_;
    private Image elementImage_;

    private CachedComponentFinder<TextMeshProUGUI> cachedReinforceLevel_ =
        new CachedComponentFinder<TextMeshProUGUI>("Size/Normal/DescriptionGroup/Hit/Body/Val");

    private TextMeshProUGUI ReinforceLevel
    {
        get { return cachedReinforceLevel_.GetComponent(ItemTransform); }
    }

    protected override void SetUpParts(MapShopItemData itemData, int price)
    {
        NameText.text = itemData.Name;
        PriceText.text = price.ToString();

        // The cast with as yields null for item data that is not equipment data; all stat filling
        // happens inside the lambda passed alongside it.
        NullEx.N(itemData.ItemData as EquipmentItemData, equipItemData =>
        {
            var masterData = equipItemData.MasterData;
            HpText.text = masterData.primalHp_.ToString();
            SpText.text = masterData.primalSp_.ToString();
            AtkText.text = masterData.primalStrength_.ToString();
            HitNumText.text = masterData.hitNum_.ToString();

            var ability = AbilityData.Load(masterData.abilityId_);
            // When AbilityData.Load returns null, the ability row is hidden and the label keeps
            // whatever text it had.
            bool isActiveAbility = (ability != null);
            Ability.gameObject.SetActive(isActiveAbility);
            if (isActiveAbility)
                abilityText_.text = ability.Name;

            // None and Void hide the element icon; any other element shows it with a sprite loaded
            // synchronously.
            switch (masterData.fitableElement_)
            {
                case Element.None:
                case Element.Void:
                    ElementTransform.gameObject.SetActive(false);
                    break;
                default:
                    ElementTransform.gameObject.SetActive(true);
                    elementImage_.sprite = EquipmentIconUtility.
                        GetElementImage(equipItemData.MasterData.fitableElement_, MenuImageLoadType.Sync)
                        .Image;
                    break;
            }
        });
    }
}
