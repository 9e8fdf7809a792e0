/*
 * Base for the status plates on the enhance screen. When enhance info is given, the constructor
 * builds a StatusSpace object under the parent, shows the rank, and drives its Before, Change and
 * After animator states. Without info, the parent itself serves as the root. A disable overlay and
 * an arrow, set up separately, are shown opposite to each other. Subclasses build the plate
 * contents.
 */
using starling;
using TMPro;
using UnityEngine;

public abstract class EnhancePlateUtility
{
	protected const string rootFindName = "PosStatusRelease";

	private Transform parent_;

	private Transform root_;

	private Animator animator_;

	private readonly CachedGameObject cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusSpace");

	private MenuYaorozuEnhanceInfoDataList enhanceInfo_;

	private GameObject instanceObject_;

	private GameObject disableObj_;

	private GameObject arrowObj_;

	public MenuYaorozuEnhanceInfoDataList EnhanceInfo
	{
		get
		{
			return enhanceInfo_;
		}
	}

	protected Transform RootTransform
	{
		get
		{
			return root_;
		}
	}

	public EnhancePlateUtility(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
	{
		parent_ = parent;
		enhanceInfo_ = enhanceInfo;
		instanceObject_ = null;
		if (enhanceInfo != null)
		{
			// The new instance becomes the root, and its animator drives the state methods below.
			instanceObject_ = MenuInstantiateObject.Instantiate(parent_, cacheObj_.I, "StatusSpace");
			root_ = instanceObject_.transform;
			animator_ = instanceObject_.GetComponent<Animator>();
			TextMeshProUGUI component = root_.Find("RankSpace/Number").GetComponent<TextMeshProUGUI>();
			if (enhanceInfo.MasterData != null)
			{
				component.text = enhanceInfo.MasterData.rank_.ToString();
			}
		}
		else
		{
			// With no info, animator_ stays null, so the animation methods need a constructor call
			// with enhance info.
			root_ = parent;
		}
	}

	public bool StartChange()
	{
		AnimatorStateInfo currentAnimatorStateInfo = animator_.GetCurrentAnimatorStateInfo(0);
		// Change is triggered only from Before, and false tells the caller nothing happened.
		if (!currentAnimatorStateInfo.IsName("Before"))
		{
			return false;
		}
		animator_.SetTrigger("Change");
		return true;
	}

	public bool IsAfter()
	{
		AnimatorStateInfo currentAnimatorStateInfo = animator_.GetCurrentAnimatorStateInfo(0);
		return currentAnimatorStateInfo.IsName("After");
	}

	public bool SetAfter()
	{
		AnimatorStateInfo currentAnimatorStateInfo = animator_.GetCurrentAnimatorStateInfo(0);
		// Refuses while the Change animation plays, so the transition is not cut short.
		if (currentAnimatorStateInfo.IsName("Change"))
		{
			return false;
		}
		animator_.SetTrigger("After");
		return true;
	}

	public void SetupDisableInfo(Transform posArrow, Transform posPlate)
	{
		// A null transform leaves that object null, and SetDisable then skips it.
		disableObj_ = ((!(posPlate != null)) ? null : posPlate.gameObject);
		arrowObj_ = ((!(posArrow != null)) ? null : posArrow.gameObject);
	}

	public void SetDisable(bool isDisable)
	{
		if (disableObj_ != null)
		{
			// The plate shows when disabled and the arrow when enabled, so the two never show
			// together.
			disableObj_.SetActive(isDisable);
		}
		if (arrowObj_ != null)
		{
			arrowObj_.SetActive(!isDisable);
		}
	}

	public void DestoryPlateUtility()
	{
		if (instanceObject_ != null)
		{
			UnityEngine.Object.Destroy(instanceObject_);
			instanceObject_ = null;
		}
		// Clears the plate contents placed under PosStatusRelease below the root.
		Transform transform = NullEx.N(RootTransform, (Transform r) => r.Find("PosStatusRelease"));
		if (transform != null)
		{
			transform.DestroyChildren();
		}
	}

	protected abstract void MakePlate(Transform posPlate);
}
