/*
 * Zenny reward plate that, after instantiating its prefab, writes the reward amount into the
 * ZennyVal text.
 */
using UnityEngine;
using TMPro;

public class MenuEventRewardZennyNext : MenuEventRewardPlateBase
{
    public MenuEventRewardZennyNext(Transform parent, MenuEventRewardPlateInfo info) : base(parent, info)
    {
    }

    protected override GameObject OriginalObject { get { return cacheObj_.I; } }

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Event/NextRewardZenny");

    public override void Initialize()
    {
        base.Initialize();

        TextMeshProUGUI text = Root.Find("ZennyVal").GetComponent<TextMeshProUGUI>();
        // For example, an item Num of 5000 shows "5000".
        text.text = ItemInfo.Num.ToString();
    }
}
