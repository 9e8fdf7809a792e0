/*
 * Builds one material row of an enhancement recipe from an already instantiated UI object. It sets
 * the material icon, the required count and the player's displayed stock, then decides once, in
 * the constructor, whether that stock covers the requirement. The cached finders look up child
 * elements relative to the row's transform, except the two number texts, which are looked up under
 * their own Apply and Lack parents. EnableEnhance is never recomputed, so a stock change after
 * construction needs a new row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapActionEnhanceMaterial
{
    private Transform transform_;
    public GameObject InstanceObject { get; private set; }
    public bool EnableEnhance { get; private set; }

    private CachedComponentFinder<Transform> cachedApplyNum_ = new CachedComponentFinder<Transform>("MaterialNumberSpace/Apply");
    /// <summary>
    /// Resolved under ApplyNum rather than under the row root (see ApplyNumText), so the Apply
    /// transform must exist first.
    /// </summary>
    private CachedComponentFinder<TextMeshProUGUI> cachedApplyNumText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);

    private CachedComponentFinder<Transform> cachedLackNum_ = new CachedComponentFinder<Transform>("MaterialNumberSpace/Lack");
    private CachedComponentFinder<TextMeshProUGUI> cachedLackNumText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
    private CachedComponentFinder<TextMeshProUGUI> cachedNeedNumText_ = new CachedComponentFinder<TextMeshProUGUI>("MaterialNumberSpace/Text");
    private CachedComponentFinder<Transform> cachedNoApplyText_ = new CachedComponentFinder<Transform>("TextLack");

    public MapActionEnhanceMaterial(Transform transform, int itemID, int itemNum)
    {
        transform_ = transform;
        InstanceObject = transform_.gameObject;

        var icon = transform_.Find("PosMaterialIcon/MaterialIcon");
        if (icon != null)
        {
            var btn = icon.GetComponent<ExButton>();
            if (btn != null)
            {
                // The icon is turned into a display-only element; tapping it does nothing in this
                // row.
                btn.interactable = false;
            }
        }

        IconUtility.SetIconSprite(transform.Find("PosMaterialIcon/MaterialIcon"), ItemType.Material, ItemData.LoadItem(ItemType.Material, itemID));
        NeedNumText.text = itemNum.ToString();
        var user = LoadUserData.User;
        var sum = user.MaterialList.GetDisplayStockNum(itemID);

        // Both texts get the same stock value; SetActiveMaterialNum decides which of the two is
        // visible.
        ApplyNumText.text = sum.ToString();
        LackNumText.text = sum.ToString();

        // Example: stock 3, need 5 gives -2, so false and the lack display is shown; stock 5, need
        // 5 gives 0, so true.
        EnableEnhance = (sum - itemNum) >= 0;
        SetActiveMaterialNum(EnableEnhance);
    }

    private Transform ApplyNum
    {
        get { return cachedApplyNum_.GetComponentInChildren(transform_); }
    }

    private TextMeshProUGUI ApplyNumText
    {
        get { return cachedApplyNumText_.GetComponentInChildren(ApplyNum); }
    }

    private Transform LackNum
    {
        get { return cachedLackNum_.GetComponentInChildren(transform_); }
    }

    private TextMeshProUGUI LackNumText
    {
        get { return cachedLackNumText_.GetComponentInChildren(LackNum); }
    }

    private TextMeshProUGUI NeedNumText
    {
        get { return cachedNeedNumText_.GetComponentInChildren(transform_); }
    }

    private Transform NoApplyText
    {
        get { return cachedNoApplyText_.GetComponentInChildren(transform_); }
    }

    /// <summary>
    /// When active, only the Apply number shows; otherwise the Lack number and the TextLack label
    /// show instead.
    /// </summary>
    private void SetActiveMaterialNum(bool active)
    {
        ApplyNum.gameObject.SetActive(active);
        LackNum.gameObject.SetActive(!active);
        NoApplyText.gameObject.SetActive(!active);
    }
}
