/*
 * Item-style reward plate for loop rewards. It swaps in its own prefab and, after the base item
 * setup, keeps the PosNextReward child so a next-reward sign can be placed there; PosNextReward
 * returns null until Initialize runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// ビクトリーリワードの報酬表記
public class MenuEventRewardItemLoop : MenuEventRewardItemNext, IMenuEventRewardPosNext
{
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/LoopRewardItem");

	// member
	private Transform posNextReward_;							// 次報酬表記用トランスフォーム

	public MenuEventRewardItemLoop(Transform parent, MenuEventRewardPlateInfo info)
		: base(parent, info)
	{
		posNextReward_ = null;
	}

	protected override GameObject OriginalObject { get { return cacheObj_.I; } }

	public override void Initialize()
	{
		base.Initialize();

		posNextReward_ = Root.Find("PosNextReward");
	}

	// 次報酬表示用トランスフォーム
	public Transform PosNextReward()
	{
		return posNextReward_;
	}
}
