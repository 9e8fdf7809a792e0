/*
 * Shows a modal dialog that lists, for each rarity, every dischargeable item with its probability
 * and the rarity's total. WaitForShow must be driven as a coroutine. It fills one pooled TypePlate
 * per rarity, opens the dialog, and waits for the back button to set a flag before closing. Create
 * builds a host object sized to the camera with a transparent Tapguard and adds the dialog to it.
 */
using Table = System.Collections.Generic.KeyValuePair<MenuGachaIssue.DischargeItemPair, float>;
using Detail = System.Collections.Generic.Dictionary<
	RarityValue.Type,
	System.Collections.Generic.List<
		System.Collections.Generic.KeyValuePair<MenuGachaIssue.DischargeItemPair, float>
	>
>;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using starling;

public class MenuGachaIssueProbabilityDialog : OKDialog
{
	private ActivatableStorage<MenuGachaIssueProbabilityDialog.TypePlate> storage_;
	private CachedGameObject cachedTypePlate_ = new CachedGameObject("UI/Gacha/GachaEmissionType");
	private CachedComponentFinder<ScrollRect> cachedScroll_ = new CachedComponentFinder<ScrollRect>(string.Empty);
	private CachedComponentFinder<TextMeshProUGUI> cachedTitle_ = new CachedComponentFinder<TextMeshProUGUI>("GachaEmissionProbability/Title/Title");
	private CachedComponentFinder<TextMeshProUGUI> cachedDescription_ = new CachedComponentFinder<TextMeshProUGUI>("GachaEmissionProbability/Title/Note");
	private CachedComponentFinder<TextMeshProUGUI> cachedPatternTitle_ = new CachedComponentFinder<TextMeshProUGUI>("GachaEmissionProbability/Title/Type");

	private ScrollRect Scroll => cachedScroll_.GetComponentInChildren(transform);
	private TextMeshProUGUI Title => cachedTitle_.GetComponent(transform);
	private TextMeshProUGUI Description => cachedDescription_.GetComponent(transform);
	private TextMeshProUGUI PatternTitle => cachedPatternTitle_.GetComponent(transform);

	private void Awake()
	{
		// Pool of rarity plates; each one is instantiated from the GachaEmissionType prefab under
		// the scroll view's content.
		storage_ = new ActivatableStorage<MenuGachaIssueProbabilityDialog.TypePlate>(
			() => new MenuGachaIssueProbabilityDialog.TypePlate(cachedTypePlate_.Instantiate(Scroll.content, false, true)),
			-1
		);
	}

	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>(
			"UI/Gacha/GachaEmissionProbability",
			transform,
			false,
			true
		);
	}

	public IEnumerator WaitForShow(string title, GachaDischargePatternMasterData master, Detail probabilities)
	{
		// A null table shows nothing and returns at once.
		if (probabilities == null)
		{
			yield break;
		}

		yield return WaitUntilAnimatorInitialized();

		SetAnimatorActive(true);

		// The scroll is reset to the top and earlier plates are recalled, so a reused dialog shows
		// only the current rarities.
		Scroll.verticalNormalizedPosition = 1f;
		storage_.RecallAll();
		Title.text = title;
		PatternTitle.text = master.Name;
		Description.text = master.Description;

		// Rarities are listed from the highest enum value down, one plate per key.
		foreach(var rarity in probabilities.Keys.OrderByDescending(x => x))
		{
			var target = storage_.Spawn();
			target.Setup(rarity, probabilities[rarity]);
		}

		var close = false;

		// Only the back button sets close. The finally block pops the action again whether the try
		// ends normally or exits early.
		MenuManager.PushBackButtonAction(() => close = true);
		
		try
		{
			Open();

			yield return new WaitUntil(() => close);

			yield return CloseAndWaitForDidClosed();
		}
		finally
		{
			MenuManager.PopBackButtonAction();
		}
	}

	public static MenuGachaIssueProbabilityDialog Create(Transform parent)
	{
		var target = new GameObject(
			"MenuGachaIssueProbabilityDialog",
			typeof(RectTransform)
		);
		target.transform.SetParent(parent, false);
		// The host is sized to the camera's width and height, so the transparent Tapguard spans
		// the whole view.
		target.GetComponent<RectTransform>().sizeDelta = new Vector2(
			CameraUtility.Width,
			CameraUtility.Height
		);
		target.AddComponent<Tapguard>().Transparent = true;
		return target.AddComponent<MenuGachaIssueProbabilityDialog>();
	}

	/// <summary>
	/// One row per rarity: icon, item names, per-item percentages, and the rarity's summed
	/// percentage.
	/// </summary>
	private class TypePlate : ActivatableGameObject
	{
		private CachedComponentFinder<Image> cachedRarityImage_ = new CachedComponentFinder<Image>("TypePlate/TypeImage");
		private CachedComponentFinder<TextMeshProUGUI> cachedRarityValue_ = new CachedComponentFinder<TextMeshProUGUI>("TypePlate/Val");
		private CachedComponentFinder<TextMeshProUGUI> cachedContentsText_ = new CachedComponentFinder<TextMeshProUGUI>("Probability");
		private CachedComponentFinder<TextMeshProUGUI> cachedCharaNamesText_ = new CachedComponentFinder<TextMeshProUGUI>("Name");

		public TypePlate(GameObject instance) : base(instance) { }

		public Image RarityImage => cachedRarityImage_.GetComponent(I.transform);
		private TextMeshProUGUI RarityValue => cachedRarityValue_.GetComponent(I.transform);

		public TextMeshProUGUI PercentsText => cachedContentsText_.GetComponent(I.transform);
		public TextMeshProUGUI NamesTest => cachedCharaNamesText_.GetComponent(I.transform);

		public void Setup(
			RarityValue.Type rarity,
			List<Table> weights
		)
		{
			// The icon sprite path is formatted from the rarity value.
			RarityImage.sprite = ResourceLoader.Load<Sprite>(
				"Cha/Text{0}".Formats(rarity),
				ResourceLoader.DataFolder.IconSprite
			);
			
			// Names and percentages are joined with newlines in the same order, so the lines pair
			// up. The "P" format shows 0.035 as about 3.50 %, depending on culture, and the total
			// is the sum of the rows: 0.01 and 0.02 give 3.00 %.
			NamesTest.text = weights.Select(x => ElementColorName(x.Key.item_)).ToJoinedString("\n");
			PercentsText.text = weights.Select(x => x.Value.ToString("P")).ToJoinedString("\n");
			RarityValue.text = weights.Sum(x => x.Value).ToString("P");
		}

		private string ElementColorName(ItemData item)
		{
			// Non-Yaorozu items, or a missing SettingData, use the plain name; otherwise the name
			// is wrapped in a TextMeshPro color tag for the character's element.
			var yaorozuItem = item as YaorozuItemData;
			if(yaorozuItem == null)
			{
				return item.Name;
			}

			var settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;
			if(settingData == null)
			{
				return item.Name;
			}

			var elementParam = settingData.ElementColorTag.Find(
				data => data.element_ == yaorozuItem.MasterData.character_.element_
			);
			return $"<color={elementParam.colorCode_}>{item.Name}</color>";
		}
	}
}
