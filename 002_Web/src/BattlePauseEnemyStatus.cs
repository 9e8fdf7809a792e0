/*
 * One enemy's name plate on the pause screen. The constructor creates the plate under the parent
 * and connects its button so the owner dialog opens the condition plate, but only when the enemy
 * has valid states. SetUp stores the enemy and runs OnSetUp on the owner. OnSetUp waits until the
 * parent's x scale reaches 0.1, then places the plate over the enemy model through BattleHud,
 * fills in the name, level and condition icons, and shows the plate.
 */
using starling;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattlePauseEnemyStatus
{
	private GameObject namePlate_;

	private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);

	private CachedComponentFinder<ExButton> cachedButton_ = new CachedComponentFinder<ExButton>(string.Empty);

	/// <summary>
	/// The text and icon finders below are resolved under Normal/Plate rather than the plate root.
	/// </summary>
	private CachedComponentFinder<RectTransform> cachedPlateRect_ = new CachedComponentFinder<RectTransform>("Normal/Plate");

	private CachedComponentFinder<TextMeshProUGUI> cachedNameText = new CachedComponentFinder<TextMeshProUGUI>("NameSpace/TextName");

	private CachedComponentFinder<TextMeshProUGUI> cachedLevelText = new CachedComponentFinder<TextMeshProUGUI>("NameSpace/TextName/TextLvNumber");

	private CachedComponentFinder<Transform> cachedIcon_ = new CachedComponentFinder<Transform>("NameSpace/TextName/ConditionIconGroup");

	private CachedTransformFinder cachedPositiveIcon_ = new CachedTransformFinder("IconLayoutGroup/Positive");

	private CachedTransformFinder cacheNegativeeIcon_ = new CachedTransformFinder("IconLayoutGroup/Negative");

	private CachedGameObject namePlatePrefab_ = new CachedGameObject("UI/Battle/Pause/EnemyNamePlate");

	public RectTransform CachedRect
	{
		get
		{
			return this.cachedRect_.GetComponent(this.namePlate_.transform);
		}
	}

	private ExButton Button
	{
		get
		{
			return this.cachedButton_.GetComponent(this.namePlate_.transform);
		}
	}

	public RectTransform CachedPlateRect
	{
		get
		{
			return this.cachedPlateRect_.GetComponent(this.namePlate_.transform);
		}
	}

	private string NameText
	{
		set
		{
			this.cachedNameText.GetComponent(this.CachedPlateRect).text = value;
		}
	}

	private string LevelText
	{
		set
		{
			this.cachedLevelText.GetComponent(this.CachedPlateRect).text = value;
		}
	}

	private Transform Icon
	{
		get
		{
			return this.cachedIcon_.GetComponent(this.CachedPlateRect);
		}
	}

	private Transform PositiveIcon
	{
		get
		{
			return this.cachedPositiveIcon_.I(this.Icon);
		}
	}

	private Transform NegativeIcon
	{
		get
		{
			return this.cacheNegativeeIcon_.I(this.Icon);
		}
	}

	private BattlePauseDialog Owner
	{
		get;
		set;
	}

	private RectTransform ParentRect
	{
		get;
		set;
	}

	public BattleAvatar<BattleAvatarModel> Avatar
	{
		get;
		set;
	}

	public BattlePauseEnemyStatus(BattlePauseDialog owner, Transform parent)
	{
		this.Owner = owner;
		this.ParentRect = parent.GetComponent<RectTransform>();
		this.namePlate_ = UnityEngine.Object.Instantiate<GameObject>(this.namePlatePrefab_.I, parent, false);
		this.Button.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		// The handler reads Avatar when the click happens, so a reused plate acts on its current
		// enemy. An enemy with no valid states ignores the click.
		this.Button.onClick.AddListener(delegate
		{
			if (this.Avatar.Data.AbnormalControl.GetValidStateList().Count<AbnormalState>() > 0)
			{
				owner.ShowEnemyConditionPlate(this);
			}
		});
		// The button plays no sound of its own; ShowEnemyConditionPlate plays the OK sound.
		this.Button.SetButtonSE(ExButton.SEType.None);
	}

	/// <summary>
	/// The avatar is stored right away, but the position and texts are filled later by the
	/// coroutine.
	/// </summary>
	public void SetUp(BattleAvatar<BattleAvatarModel> enemy)
	{
		this.Avatar = enemy;
		this.Owner.StartCoroutine(this.OnSetUp());
	}

	private IEnumerator OnSetUp()
	{
		// Positioning does not start until the parent's x scale is at least 0.1.
		yield return new WaitWhile(() => this.ParentRect.localScale.x < 0.1f);
		this.CachedRect.anchoredPosition = BattleHud.BasePositionToAnchoredPosition(this.Avatar.Model, this.ParentRect);
		// The enemy's CharaData must be an AragamiData; otherwise the cast gives null and the next
		// line fails.
		AragamiData aragamiData = this.Avatar.Data.CharaData as AragamiData;
		this.NameText = aragamiData.masterData_.aragamiName_;
		this.LevelText = aragamiData.Level.ToString();
		// The icon group shows when any state is valid. The positive icon shows for Benign states
		// and the negative one for Malignant states, and both can show at once.
		this.Icon.gameObject.SetActive(this.Avatar.Data.AbnormalControl.GetValidStateList().HasAny<AbnormalState>());
		this.PositiveIcon.gameObject.SetActive(this.Avatar.Data.AbnormalControl.GetValidStateList().Any((AbnormalState a) => a.Data.Category == CommandProperty.AbnormalCategory.Benign));
		this.NegativeIcon.gameObject.SetActive(this.Avatar.Data.AbnormalControl.GetValidStateList().Any((AbnormalState a) => a.Data.Category == CommandProperty.AbnormalCategory.Malignant));
		this.SetActive(true);
		yield break;
	}

	/// <summary>
	/// Does nothing while Avatar is null, so an entry that was never set up is left untouched.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if (this.Avatar != null)
		{
			this.namePlate_.SetActive(isActive);
		}
	}
}
