/*
 * Loop Zenny plate that, after the base setup, looks up the PosNextReward child and returns it
 * through the position-next interface.
 */
using UnityEngine;
using TMPro;

public class MenuEventRewardZennyLoop : MenuEventRewardZennyNext, IMenuEventRewardPosNext
{
    Transform posNextReward_ = null;

    public MenuEventRewardZennyLoop(Transform parent, MenuEventRewardPlateInfo info) : base(parent, info)
    {
        posNextReward_ = null;
    }

    protected override GameObject OriginalObject { get { return cacheObj_.I; } }

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Event/LoopRewardZenny");

    public override void Initialize()
    {
        // Root exists only after base.Initialize, so this call must come first.
        base.Initialize();

        // This stays null if the prefab has no child with that name.
        posNextReward_ = Root.Find("PosNextReward");
    }

    public Transform PosNextReward()
    {
        return posNextReward_;
    }
}
