/*
 * Base class for shop pages that instantiates the ShopScroll prefab, wraps its Animator for fades
 * and exposes the list's GridLayoutGroup. Subclasses add entries under LayoutGrp and then call
 * SetupLayoutSize with the number of entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using starling;
using TMPro;



public abstract class MenuShopTableBase : MenuShopBase {

    MenuInOutAnimator animator_;
    GridLayoutGroup layoutGrp_;

    CachedGameObject cacheObj_ = new CachedGameObject("UI/Shop/ShopScroll");



    public MenuShopTableBase(Transform parent)
        : base(parent)
    {
        Create(cacheObj_.I, "ShopScroll");
        animator_ = new MenuInOutAnimator(Root.gameObject.GetComponent<Animator>());
        layoutGrp_ = Root.Find("List/Scroll View/Viewport/ListLayout").GetComponent<GridLayoutGroup>();
    }


    public GridLayoutGroup LayoutGrp 
    {
        get { return layoutGrp_; }
    }

    public void SetupLayoutSize(int count)
    {
        var rect = layoutGrp_.transform as RectTransform;
        // The height is (cellSize.y + spacing.y) × count and the width is one cell; for example,
        // cells 200 high with 10 spacing and count 4 give 840.
        rect.sizeDelta = new Vector2(layoutGrp_.cellSize.x, (layoutGrp_.cellSize.y + layoutGrp_.spacing.y) * count);
    }

    public override IEnumerator FadeIn()
    {
        animator_.In();
        // Waits until layer 0 reaches the Show state; FadeOut waits the same way for Hide.
        yield return new WaitWhile(() => {
            return !animator_.IsName(0, "Show");
        });
    }

    public override IEnumerator FadeOut()
    {
        animator_.Out();
        yield return new WaitWhile(() => {
            return !animator_.IsName(0, "Hide");
        });
    }
}
