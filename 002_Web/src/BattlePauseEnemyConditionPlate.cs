/*
 * A popup listing one enemy's active abnormal states on the pause screen. The constructor creates
 * the plate under the parent and precomputes the limits used for clamping. Show rebuilds one row
 * per valid state, places the plate beside the tapped enemy and hands OnShow to the owner dialog
 * as a coroutine. OnShow waits a frame, fits the plate's height to its rows, clamps it and plays
 * "In". Hide plays "Out". The owner reads IsShow to decide when a click should close the plate.
 */
using starling;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattlePauseEnemyConditionPlate
{
	private GameObject conditionPlate_;

	private CachedGameObject conditionPlatePrefab_ = new CachedGameObject("UI/Battle/Pause/EnemyConditionPlate");

	private CachedGameObject positivePrefab_ = new CachedGameObject("UI/Battle/Pause/Parts/EnemyConditionPositive");

	private CachedGameObject negativePrefab_ = new CachedGameObject("UI/Battle/Pause/Parts/EnemyConditionNegative");

	/// <summary>
	/// Each finder looks up its component relative to the plate root. An empty path means the root
	/// itself.
	/// </summary>
	private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);

	private CachedComponentFinder<RectTransform> cachedMargin_ = new CachedComponentFinder<RectTransform>("ScrollView");

	private CachedComponentFinder<ScrollRect> cachedConditionScrollRect_ = new CachedComponentFinder<ScrollRect>("ScrollView");

	private CachedComponentFinder<Animator> cachedPlateAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

	private CachedComponentFinder<RectTransform> cachedConditionPlate_ = new CachedComponentFinder<RectTransform>("ScrollView/Viewport/Content");

	private RectTransform CachedRect
	{
		get
		{
			return this.cachedRect_.GetComponent(this.conditionPlate_.transform);
		}
	}

	private RectTransform Margin
	{
		get
		{
			return this.cachedMargin_.GetComponent(this.conditionPlate_.transform);
		}
	}

	private ScrollRect ScrollRect
	{
		get
		{
			return this.cachedConditionScrollRect_.GetComponent(this.conditionPlate_.transform);
		}
	}

	private Animator PlateAnimator
	{
		get
		{
			return this.cachedPlateAnimator_.GetComponent(this.conditionPlate_.transform);
		}
	}

	private RectTransform ConditionPlate
	{
		get
		{
			return this.cachedConditionPlate_.GetComponent(this.conditionPlate_.transform);
		}
	}

	private BattlePauseDialog Owner
	{
		get;
		set;
	}

	public bool IsShow
	{
		get;
		set;
	}

	private Vector2 MaxOffset
	{
		get;
		set;
	}

	private float MarginHeight
	{
		get;
		set;
	}

	public BattlePauseEnemyConditionPlate(BattlePauseDialog owner, Transform parent)
	{
		this.Owner = owner;
		this.conditionPlate_ = UnityEngine.Object.Instantiate<GameObject>(this.conditionPlatePrefab_.I, parent, false);
		Vector2 sizeDelta = parent.GetComponent<RectTransform>().sizeDelta;
		// Limits the anchored position so the plate stays inside its parent. For example, a parent
		// of 1280×720 with a 400-wide plate gives x = 640 − 200 = 440 and y = 360.
		this.MaxOffset = new Vector2(sizeDelta.x / 2f - this.CachedRect.sizeDelta.x / 2f, sizeDelta.y / 2f);
		// The vertical room the ScrollView leaves inside the plate. For example, offsetMin.y 20
		// and offsetMax.y −30 give 50, which OnShow adds to the content height.
		this.MarginHeight = this.Margin.offsetMin.y - this.Margin.offsetMax.y;
		// Unscaled time is needed because the pause dialog sets Time.timeScale to zero.
		this.PlateAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
		// Vertical scrolling is turned off; OnShow instead grows the plate to fit its rows.
		this.ScrollRect.vertical = false;
		this.IsShow = false;
	}

	public void Show(Vector2 anchorPoint, float sizeX, BattleAvatar<BattleAvatarModel> enemy)
	{
		// Destroy takes effect at the end of the frame, which is why OnShow waits a frame before
		// reading the content height.
		foreach (Transform transform in this.ConditionPlate)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		List<AbnormalState> validStateList = enemy.Data.AbnormalControl.GetValidStateList().ToList();
		foreach (AbnormalState current in validStateList)
		{
			// Benign states get the positive row prefab; every other category gets the negative
			// one.
			bool flag = current.Data.Category == CommandProperty.AbnormalCategory.Benign;
			GameObject parent = UnityEngine.Object.Instantiate<GameObject>((!flag) ? this.negativePrefab_.I : this.positivePrefab_.I, this.ConditionPlate, false);
			TextMeshProUGUI component = parent.transform.Find("TextGroup/TextName").GetComponent<TextMeshProUGUI>();
			component.text = current.Data.Name;
			// The value group appears only when AddedOptionValue is above zero, with its unit sign
			// taken from OptionType.
			bool flag2 = current.AddedOptionValue > 0;
			Transform transform2 = parent.transform.Find("TextGroup/ValGroup");
			transform2.gameObject.SetActive(flag2);
			if (flag2)
			{
				TextMeshProUGUI component2 = parent.transform.Find("TextGroup/ValGroup/Val").GetComponent<TextMeshProUGUI>();
				component2.text = current.AddedOptionValue.ToString();
				TextMeshProUGUI component3 = parent.transform.Find("TextGroup/ValGroup/Unit").GetComponent<TextMeshProUGUI>();
				component3.text = AbnormalStateEx.ToUnitSign(current.OptionType);
			}
		}
		// The plate's centre is moved by sizeX plus half its own width, so its left edge lands
		// sizeX to the right of the anchor. For example, anchor x 100, sizeX 80 and a 400-wide
		// plate give 380. Only the right edge is clamped, to MaxOffset.x.
		Vector2 vector = anchorPoint;
		float num = this.CachedRect.sizeDelta.x / 2f;
		vector.x += sizeX + num;
		if (vector.x > this.MaxOffset.x)
		{
			vector.x = this.MaxOffset.x;
		}
		this.CachedRect.anchoredPosition = vector;
		// Moving the plate to the last sibling draws it above the enemy name plates.
		this.CachedRect.SetAsLastSibling();
		this.Owner.StartPauseCoroutine(this.OnShow());
	}

	private IEnumerator OnShow()
	{
		yield return null;
		// Height is the laid-out content height plus MarginHeight. For example, rows of 150 plus a
		// margin of 50 give 200.
		float height = this.ConditionPlate.sizeDelta.y + this.MarginHeight;
		this.CachedRect.sizeDelta = new Vector2(this.CachedRect.sizeDelta.x, height);
		// Only the top edge is clamped. For example, with MaxOffset.y 360, height 200 and y 300:
		// 300 + 100 > 360, so y becomes 260. IsShow turns true only after this step.
		if (this.CachedRect.anchoredPosition.y + height / 2f > this.MaxOffset.y)
		{
			this.CachedRect.SetAnchorPosY(this.MaxOffset.y - height / 2f);
		}
		this.PlateAnimator.SetTrigger("In");
		this.IsShow = true;
		yield break;
	}

	public void Hide()
	{
		this.PlateAnimator.SetTrigger("Out");
		this.IsShow = false;
	}
}
