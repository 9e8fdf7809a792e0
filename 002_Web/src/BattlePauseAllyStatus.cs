/*
 * Fills one ally's panel in the pause dialog from a battle avatar: name, current and max HP and
 * SP, strength, hit count, element icon and a list of status conditions. Every UI element is
 * looked up by a path relative to the transform given to the constructor, using the cached finders
 * behind the properties. SetUp clears the old condition entries and creates one entry per valid
 * state, using a positive or negative prefab. It then starts a coroutine on the owning dialog that
 * decides whether the condition list can scroll.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using starling;
using Coroutine = System.Collections.IEnumerator;

public class BattlePauseAllyStatus
{
	const string valuePathFormat_ = "StatusGroup/AllyStatusPlate/StatusSpace/{0}/Body/ValGroup/{1}";
	const string condPathFormat_ = "ConditionGroup/AllyConditionPlate/ScrollView/{0}";

	/// <summary>
	/// The owner is used only to run OnSetUp, because this plain class has no StartCoroutine of its
	/// own.
	/// </summary>
	BattlePauseDialog Owner{ get; set; }
	Transform transform_;

	readonly CachedGameObject positivePrefab_ = new CachedGameObject("UI/Battle/Pause/Parts/AllyConditionPositive");
	readonly CachedGameObject negativePrefab_ = new CachedGameObject("UI/Battle/Pause/Parts/AllyConditionNegative");
	readonly CachedComponentFinder<Image> cachedCharaElementImage_ = new CachedComponentFinder<Image>("NameGroup/AllyNamePlate/Element/ElementImage");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedNameText_ = new CachedComponentFinder<TextMeshProUGUI>("NameGroup/AllyNamePlate/NameSpace/TextName");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedCurentHpText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Hp"}/Body/ValGroup/{"ValCurrent"}");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedMaxHpText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Hp"}/Body/ValGroup/{"ValMax"}");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedCurrentSpText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Sp"}/Body/ValGroup/{"ValCurrent"}");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedMaxSpText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Sp"}/Body/ValGroup/{"ValMax"}");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedStrengthText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Strength"}/Body/ValGroup/{"Val"}");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedHitNumText_ = new CachedComponentFinder<TextMeshProUGUI>($"StatusGroup/AllyStatusPlate/StatusSpace/{"Hit"}/Body/ValGroup/{"Val"}");
	readonly CachedComponentFinder<RectTransform> cachedConditionGroup_ = new CachedComponentFinder<RectTransform>("ConditionGroup");
	readonly CachedComponentFinder<RectTransform> cachedConditionPlate_ = new CachedComponentFinder<RectTransform>($"ConditionGroup/AllyConditionPlate/ScrollView/{"Viewport/Content"}");
	readonly CachedComponentFinder<ScrollRect> cachedConditionScrollRect_ = new CachedComponentFinder<ScrollRect>($"ConditionGroup/AllyConditionPlate/ScrollView/{string.Empty}");
	readonly CachedComponentFinder<Button> cachedSequenceButton_ = new CachedComponentFinder<Button>("BtnDetailGroup/BtnDetail");

	/// <summary>
	/// Every property resolves its path against transform_, so these properties must not be read
	/// before the constructor has set it.
	/// </summary>
	Image CharaElementImage { get { return cachedCharaElementImage_.GetComponent(transform_); } }
	TextMeshProUGUI NameText { get { return cachedNameText_.GetComponent(transform_); } }
	TextMeshProUGUI CurentHpText { get { return cachedCurentHpText_.GetComponent(transform_); } }
	TextMeshProUGUI MaxHpText { get { return cachedMaxHpText_.GetComponent(transform_); } }
	TextMeshProUGUI CurrentSpText { get { return cachedCurrentSpText_.GetComponent(transform_); } }
	TextMeshProUGUI MaxSpText { get { return cachedMaxSpText_.GetComponent(transform_); } }
	TextMeshProUGUI StrengthText { get { return cachedStrengthText_.GetComponent(transform_); } }
	TextMeshProUGUI HitNumText { get { return cachedHitNumText_.GetComponent(transform_); } }

	RectTransform ConditionGroup { get { return cachedConditionGroup_.GetComponent(transform_); } }
	RectTransform ConditionPlate { get { return cachedConditionPlate_.GetComponent(transform_); } }
	ScrollRect ConditionScrollRect { get { return cachedConditionScrollRect_.GetComponent(transform_); } }
	public Button SequenceButton { get { return cachedSequenceButton_.GetComponent(transform_); } }

	public BattlePauseAllyStatus(BattlePauseDialog owner, Transform transform)
	{
		Owner = owner;
		transform_ = transform;
	}

	public void SetUp(BattleAvatar<BattleAvatarModel> ally)
	{
		NameText.text = ally.Data.NickName;
		CurentHpText.text = ally.Hp.ToString();
		MaxHpText.text = ally.MaxHp.ToString();
		CurrentSpText.text = ally.Sp.ToString();
		MaxSpText.text = ally.MaxSp.ToString();
		StrengthText.text = ally.Data.Status.Strength.ToString();
		HitNumText.text = ally.Data.Status.HitNum.ToString();

		// The element value's string form is appended to the icon name, so each element needs a
		// matching sprite in the icon folder.
		CharaElementImage.sprite = ResourceLoader.Load<Sprite>($"Element/IconElement{ally.Data.Element}", ResourceLoader.DataFolder.IconSprite);

		// 状態異常のセットアップ
		foreach(Transform child in ConditionPlate)
		{
			// Removing earlier entries keeps repeated SetUp calls from stacking conditions from a
			// previous ally or an earlier pause.
			Object.Destroy(child.gameObject);
		}

		foreach(var state in ally.Data.AbnormalControl.GetValidStateList())
		{
			// Only the Benign category gets the positive prefab; every other category uses the
			// negative one.
			var isPositive = state.Data.Category == CommandProperty.AbnormalCategory.Benign;
			var child = Object.Instantiate(isPositive
					? positivePrefab_.I : negativePrefab_.I, ConditionPlate, false);

			var abName = child.transform.Find("TextGroup/TextName").GetComponent<TextMeshProUGUI>();
			abName.text = state.Data.Name;

			// optionValueが足された値を表示
			var addedValue = state.AddedOptionValue;
			// Only a positive added value shows the value group with its unit sign; zero or a
			// negative value hides it.
			var hasValue = addedValue > 0;
			var valueGroup = child.transform.Find("TextGroup/ValGroup");

			valueGroup.gameObject.SetActive(hasValue);

			if(hasValue)
			{
				var value = child.transform.Find("TextGroup/ValGroup/Val").GetComponent<TextMeshProUGUI>();
				value.text = addedValue.ToString();

				var unit = child.transform.Find("TextGroup/ValGroup/Unit").GetComponent<TextMeshProUGUI>();
				unit.text = state.OptionType.ToUnitSign();
			}
		}

		// ConditionGroupのサイズによって、スクロールをスワイプで可能にするかを決める
		Owner.StartPauseCoroutine(OnSetUp());
	}

	/// <summary>
	/// The group's height is the visible area, and the content's height grows with the number of
	/// entries.
	/// </summary>
	float ConditionPlateBaseHeight { get { return ConditionGroup.sizeDelta.y; } }

	float ConditionPlateCurrentHeight { get { return ConditionPlate.sizeDelta.y; } }

	Coroutine OnSetUp()
	{
		// Waiting one frame gives the layout time to resize the content to the new entries before
		// the heights are compared.
		yield return null;
		// For example, with a group height of 200, content of height 320 enables vertical swiping,
		// while content of height 150 disables it.
		ConditionScrollRect.vertical = ConditionPlateBaseHeight < ConditionPlateCurrentHeight;
	}
}
