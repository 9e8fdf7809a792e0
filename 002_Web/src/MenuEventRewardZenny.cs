/*
 * Non-loop Zenny plate that reuses the Loop class's setup but instantiates its own prefab. After
 * the base setup it writes the needed event points into PointVal and puts the point icon on
 * PointVal's child. SetNeedPoint can later overwrite the number shown.
 */
using UnityEngine;
using TMPro;

public class MenuEventRewardZenny : MenuEventRewardZennyLoop, IMenuEventRewardSetPoint
{
    TextMeshProUGUI pointText_ = null;
    Sprite pointIcon_ = null;

    public MenuEventRewardZenny(Transform parent, MenuEventRewardPlateInfo info) : base(parent, info)
    {
        pointText_ = null;
        pointIcon_ = info.PointIcon;
    }

    /// <summary>
    /// This override wins over the Loop and Next prefabs, so base.Initialize instantiates
    /// "UI/Event/RewardZenny".
    /// </summary>
    protected override GameObject OriginalObject { get { return cacheObj_.I; } }

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Event/RewardZenny");

    public override void Initialize()
    {
        base.Initialize();

        Transform Point = Root.Find("PointVal");
        if (Point != null)
        {
            pointText_ = Point.GetComponent<TextMeshProUGUI>();
            // For example, a neededEventPoint_ of 300 shows "300".
            pointText_.text = MasterData.neededEventPoint_.ToString();
        }

        // The icon is searched under PointVal, not under the plate root.
        Transform icon = Point.Find("PosPintIcon");
        if (icon != null)
        {
            UnityEngine.UI.Image image = icon.GetComponent<UnityEngine.UI.Image>();
            image.sprite = pointIcon_;
        }
    }

    public void SetNeedPoint(int needPoint)
    {
        // Before Initialize, or when the prefab has no PointVal child, the call does nothing.
        if (pointText_ == null) return;

        pointText_.text = needPoint.ToString();
    }
}
