/*
 * OK dialog that animates a character's likability gain. It fills in the name, icon and percent
 * rise, sets the sliders at the old rate, opens, plays a sound effect and animates the sliders
 * along an eased curve. It then shows the grace dialog and any bonus item dialogs, and finally
 * waits for a tap to close. The list overload runs one entry after another. Create instantiates
 * the holder prefab and can substitute the nested dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LikabilityUpDialog : OKDialog
{
	const string likePath_ = "GetLikability/DialogGetLikability/BtnPlate/";

	CachedComponentFinder<TextMeshProUGUI> cachedLikePercentText_ =
		new CachedComponentFinder<TextMeshProUGUI>("GetLikability/DialogGetLikability/BtnPlate/Normal/Likability/Val");

	CachedComponentFinder<Slider> cachedLikeBackSlider_ =
		new CachedComponentFinder<Slider>("GetLikability/DialogGetLikability/BtnPlate/Normal/Likability/BarFirst");

	CachedComponentFinder<Slider> cachedLikeFrontSlider_ =
		new CachedComponentFinder<Slider>("GetLikability/DialogGetLikability/BtnPlate/Normal/Likability/BarAfterFirst");

	CachedComponentFinder<TextMeshProUGUI> cachedBonusText_ =
		new CachedComponentFinder<TextMeshProUGUI>("GetLikability/DialogGetLikability/BtnPlate/Normal/TextPossession/Text");

	CachedComponentFinder<Image> cachedSdIcon_ =
		new CachedComponentFinder<Image>("GetLikability/DialogGetLikability/BtnPlate/Normal/SDChara");

	CachedComponentFinder<TextMeshProUGUI> cachedCharaName_ =
		new CachedComponentFinder<TextMeshProUGUI>("GetLikability/DialogGetLikability/BtnPlate/Normal/SDChara/TextName");

	CachedComponentFinder<TextMeshProUGUI> cachedLikeRisePercentText_ =
		new CachedComponentFinder<TextMeshProUGUI>("GetLikability/DialogGetLikability/BtnPlate/Normal/Val");

	CachedComponentFinder<GraceGetItemDialog> cachedGetItemDialog_ =
		new CachedComponentFinder<GraceGetItemDialog>("GetItem");

	CachedComponentFinder<GraceGetGraceDialog> cachedGetGraceDialog_ =
		new CachedComponentFinder<GraceGetGraceDialog>("GetGrace");

	TextMeshProUGUI LikePercentText { get { return cachedLikePercentText_.GetComponent(transform); } }
	Slider LikeUnderThresholdSlider { get { return cachedLikeBackSlider_.GetComponent(transform); } }
	Slider LikeOverThresholdSlider { get { return cachedLikeFrontSlider_.GetComponent(transform); } }

	TextMeshProUGUI BonusText { get { return cachedBonusText_.GetComponent(transform); } }
	Image SdIcon { get { return cachedSdIcon_.GetComponent(transform); } }
	TextMeshProUGUI CharaName { get { return cachedCharaName_.GetComponent(transform); } }
	TextMeshProUGUI LikeRisePercentText { get { return cachedLikeRisePercentText_.GetComponent(transform); } }
	/// <summary>
	/// A replacement passed to Create takes precedence; otherwise the "GetItem" child is used, with
	/// the component added if missing.
	/// </summary>
	GraceGetItemDialog GetItemDialog { get { return ReplaceGetItemDialog ?? DefaultGetItemDialog; } }
	GraceGetItemDialog ReplaceGetItemDialog { get; set; }
	GraceGetItemDialog DefaultGetItemDialog { get { return cachedGetItemDialog_.GetOrAddComponent(transform); } }
	GraceGetGraceDialog GetGraceDialog { get { return ReplaceGetGraceDialog ?? DefaultGetGraceDialog; } }
	GraceGetGraceDialog ReplaceGetGraceDialog { get; set; }
	GraceGetGraceDialog DefaultGetGraceDialog { get { return cachedGetGraceDialog_.GetOrAddComponent(transform); } }

	void Awake()
	{
		// When no tap guard exists yet, a transparent one is added and stretched over the whole
		// parent by setting its anchors to 0 and 1.
		if(CachedTapguard == null)
		{
			CachedTapguard = gameObject.AddComponent<Tapguard>();
			CachedTapguard.Transparent = true;
			var rt = CachedTapguard.GetComponent<RectTransform>();
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
		}
	}

	/// <summary>
	/// likeRate is likability divided by GraceThreshold, so 1.0 means the threshold is reached. The
	/// back slider holds up to 1.0, and the text is capped at 100. The front slider shows overflow
	/// within each 100-percent lap: 1.5 gives 150, then (49 % 100 + 1) * 0.01 = 0.5. A rate of 2.0
	/// gives 1.0, a full bar, not 0.
	/// </summary>
	void SetLikePercent(float likeRate)
	{
		LikeUnderThresholdSlider.value = Mathf.Clamp01(likeRate);
		var likePercentInt = Mathf.FloorToInt(likeRate * 100);
		if(likePercentInt <= 100)
		{
			LikeOverThresholdSlider.value = 0;
		}
		else
		{
			LikeOverThresholdSlider.value = ((likePercentInt - 101) % 100 + 1) * 0.01f;
		}
		LikePercentText.text = Mathf.Min(100, likePercentInt).ToString();
	}

	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>("UI/Grace/DialogGetLikability", ResourceLoader.DataFolder.Root, transform.Find("GetLikability"), false, true);
	}

	protected override void OnCreateAnimator()
	{
		base.OnCreateAnimator();
	}

	public IEnumerator WaitForLikabilityUpAnimation(List<Web.Reward.Likability> likability, Dictionary<int, int> oldLikabilities = null)
	{
		if(oldLikabilities == null)
		{
			// Without explicit old values, they come from the user's current likability list keyed
			// by master id. ToDictionary throws if the list repeats an id.
			oldLikabilities = likability.ToDictionary(x => x.yaorozu_master_id, x => LoadUserData.User.YaorozuLikabilityList.GetLikability(x.yaorozu_master_id));
		}
		foreach(var l in likability)
			yield return WaitForLikabilityUpAnimation(l, oldLikabilities.GetValueOrDefault(l.yaorozu_master_id));
	}

	public IEnumerator WaitForLikabilityUpAnimation(Web.Reward.Likability likability, int oldLikability)
	{
		SetAnimatorActive(true);
		var yaorozu = YaorozuMasterData.Load(likability.yaorozu_master_id);
		CharaName.text = yaorozu.character_.nickName_;
		SdIcon.sprite = CharaIconUtility.LoadCharaIcon(yaorozu.character_.id_);
		// The rise shown is the grace-percent difference between the total after the gain and the
		// old likability.
		var afterPercent = yaorozu.GetLikabilityGracePercent(likability.got_likability + oldLikability);
		var beforePercent = yaorozu.GetLikabilityGracePercent(oldLikability);
		LikeRisePercentText.text = (afterPercent - beforePercent).ToString();
		// The sliders start at the old rate before the dialog opens.
		SetLikePercent((1f * oldLikability) / yaorozu.GraceThreshold);

		var param = GraceDialogParameter.Load();
		// Whether the character is owned picks the bonus gradient, the bonus text visibility and
		// the sound effect.
		var isHave = LoadUserData.User.YaorozuList.Exists(likability.yaorozu_master_id);
		LikeRisePercentText.colorGradient = param.GetValueTextGradation(isHave);
		BonusText.gameObject.SetActive(isHave);

		yield return new WaitUntil(() => IsAnimatorInitialized);

		yield return OpenAndWaitForDidOpened();

		var seId = isHave ? Se.SHappy6 : Se.SHappy7;
		AudioManager.PlaySe(seId);

		// The curve's time axis spans 0 to SliderRiseSecons, running from the old rate to the new
		// rate; each value from the wait callback is evaluated on it to redraw the sliders.
		var curve = param.CreateSliderCurve((1f * oldLikability) / yaorozu.GraceThreshold, (1f * (oldLikability + likability.got_likability)) / yaorozu.GraceThreshold);
		yield return this.WaitForSeconds(param.SliderRiseSecons,
			f=>
			{
				SetLikePercent(curve.Evaluate(f));
			});

		// The music cue and grace dialog play only when this gain unlocks a new grace.
		if(likability.is_new_grace)
		{
			AudioManager.PlayMe(Me.MTreasureget);
			yield return GetGraceDialog.WaitForGraceAnimation(yaorozu.character_.id_);
		}
		// A null bonus list is skipped, and items with a count of zero or less get no dialog.
		if(likability.bonus_item != null)
		{
			foreach(var bonusItem in likability.bonus_item)
			{
				if(bonusItem.item_num > 0)
				{
					yield return GetItemDialog.WaitForGetItemAnimation(bonusItem);
				}
			}
		}
		// The final tap-to-close comes only after every nested dialog has finished.
		yield return WaitForDidClosedByTap();
	}

	/// <summary>
	/// Null replacements leave the default child dialogs in use.
	/// </summary>
	public static LikabilityUpDialog Create(Transform parent, GraceGetGraceDialog replaceGraceGetDialog = null, GraceGetItemDialog replaceItemGetDialog = null)
	{
		var result = ResourceLoader.LoadAndInstantiate<LikabilityUpDialog>("UI/Grace/DialogLikabilityHolder", ResourceLoader.DataFolder.Root, parent);
		result.ReplaceGetItemDialog = replaceItemGetDialog;
		result.ReplaceGetGraceDialog = replaceGraceGetDialog;
		return result;
	}

	public static Color BrightColor { get { return Color.white; } }
	public static Color SilhouetteColor { get { return Color.black; } }
	public static Color HalfColor { get { return new Color32(69, 69, 69, 255); } }
}
