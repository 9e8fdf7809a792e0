/*
 * Builds one character plate in the enhance selection. Under the given slot it shows the
 * character's current and next enhance rank, spawns the character's icon and an info plate
 * comparing the current and next enhance data, and wires the select button. The button is live
 * only when a next enhance step exists and a click action was supplied; clicking it runs that
 * action and sets IsSelect, which the select list reads. DestroyCharaIcon releases the spawned
 * icon and info plate before the slot is reused.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapActionEnhanceCharaPlate
{
	private CachedComponentFinder<TextMeshProUGUI> cachedRankNumber_ = new CachedComponentFinder<TextMeshProUGUI>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/Rank/RankSpace/Number");

	private CachedComponentFinder<TextMeshProUGUI> cachedNextRankNumber_ = new CachedComponentFinder<TextMeshProUGUI>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/Rank/NextRankSpace/Number");

	private CachedComponentFinder<Transform> cachedRankSpace_ = new CachedComponentFinder<Transform>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/Rank/RankSpace");

	private CachedComponentFinder<Transform> cachedReleasSpace_ = new CachedComponentFinder<Transform>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/Rank/ReleasSpace");

	private CachedComponentFinder<Button> cachedEnhanceButton_ = new CachedComponentFinder<Button>("ActionPointWindowEnhanceCharaPlate/SelectBtn");

	private CachedComponentFinder<Transform> cachedIcon_ = new CachedComponentFinder<Transform>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/PosCharaIcon");

	private CachedComponentFinder<Transform> cachedEnhanceIcon_ = new CachedComponentFinder<Transform>("ActionPointWindowEnhanceCharaPlate/SelectBtn/Normal/Status");

	private Transform transform_;

	private UnityAction clickAction_;

	private GameObject charIconInstanceObject_;

	private EnhancePlateUtility plate_;

	public bool IsSelect { get; private set; }

	public QuestCharacterData QuestChaData { get; private set; }

	public EnhanceData NextEnhanceData { get; private set; }

	private TextMeshProUGUI RankNumberText => cachedRankNumber_.GetComponent(transform_);

	private TextMeshProUGUI NextRankNumberText => cachedNextRankNumber_.GetComponent(transform_);

	private Transform RankSpace => cachedRankSpace_.GetComponent(transform_);

	private Transform ReleasSpace => cachedReleasSpace_.GetComponent(transform_);

	private Button EnhanceButton => cachedEnhanceButton_.GetComponent(transform_);

	private Transform Icon => cachedIcon_.GetComponent(transform_);

	private Transform EnhanceIcon => cachedEnhanceIcon_.GetComponent(transform_);

	public MapActionEnhanceCharaPlate(Transform transform, QuestCharacterData questChaData, UnityAction action)
	{
		IsSelect = false;
		QuestChaData = questChaData;
		transform_ = transform;
		YaorozuData charaData = QuestChaData.CharaData;
		// A slot without character data keeps its previous texts and button wiring, and IsSelect
		// stays false.
		if (charaData == null)
		{
			return;
		}
		EnhanceTableData enhanceData = charaData.StatusExtend.YaorozuStatus.EnhanceData;
		// The last table row gives the rank used to cap the next-rank label.
		EnhanceTableMasterData masterData = enhanceData.TableData[enhanceData.TableData.Length - 1].MasterData;
		RankNumberText.text = charaData.EnhancedRank.ToString();
		int num = charaData.EnhancedRank + 1;
		// For example, with a top rank of 5, rank 4 shows 4 and 5, and rank 5 shows 5 and 5
		// because EnhancedRank + 1 is capped.
		NextRankNumberText.text = Mathf.Min(masterData.rank_, num).ToString();
		charIconInstanceObject_ = UnityEngine.Object.Instantiate(CharaIconUtility.IconPrefab, Icon, worldPositionStays: false);
		CharaIconUtility.SetIcon(charIconInstanceObject_.transform, charaData.MasterId, charaData.Element, charaData.Rarity);
		CharaIconUtility.SetInteractableWithoutDisabled(charIconInstanceObject_.transform, isActive: false);
		// The row at EnhancedRank + 1 is taken as the next step. When there is no such row it is
		// null, which disables the button and hides both rank areas below.
		NextEnhanceData = enhanceData.TableData.GetElementAtOrDefault(num);
		plate_ = CreateEnhancePlate(EnhanceIcon, enhanceData.CurrentData, NextEnhanceData);
		if ((bool)EnhanceButton && NextEnhanceData == null)
		{
			// Listeners are cleared because the slot buttons are reused across ShowCharList calls,
			// so handlers from older plates would otherwise still fire.
			EnhanceButton.onClick.RemoveAllListeners();
			EnhanceButton.interactable = false;
		}
		if ((bool)EnhanceButton && NextEnhanceData != null)
		{
			EnhanceButton.onClick.RemoveAllListeners();
			bool flag = action != null;
			// The Disabled/Plate child is active exactly when an action was given, the same
			// condition as interactable.
			Transform transform2 = ((Component)EnhanceButton).transform.Find("Disabled/Plate");
			if (transform2 != null)
			{
				((Component)transform2).gameObject.SetActive(flag);
			}
			EnhanceButton.interactable = flag;
			clickAction_ = action;
			if (clickAction_ != null)
			{
				EnhanceButton.onClick.AddListener(clickAction_);
			}
			// Marks this plate as chosen for GetSelectCharaData and GetSelectCharaEnhanceData in
			// the select list.
			EnhanceButton.onClick.AddListener(delegate
			{
				IsSelect = true;
			});
		}
		if (NextEnhanceData == null)
		{
			((Component)RankSpace).gameObject.SetActive(false);
			((Component)ReleasSpace).gameObject.SetActive(false);
		}
		else
		{
			((Component)RankSpace).gameObject.SetActive(true);
			((Component)ReleasSpace).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clears both references, so a second call does nothing further.
	/// </summary>
	public void DestroyCharaIcon()
	{
		if ((bool)charIconInstanceObject_)
		{
			UnityEngine.Object.Destroy(charIconInstanceObject_);
		}
		charIconInstanceObject_ = null;
		if (plate_ != null)
		{
			plate_.DestoryPlateUtility();
		}
		plate_ = null;
	}

	/// <summary>
	/// Returns null when either step is missing or the info list has no entries. Otherwise the
	/// first info entry builds the plate under parent from the whole list.
	/// </summary>
	private static EnhancePlateUtility CreateEnhancePlate(Transform parent, EnhanceData current, EnhanceData next)
	{
		if (next == null || current == null)
		{
			return null;
		}
		MenuYaorozuEnhanceInfoDataList infoList = MenuYaorozuEnhanceInfo.MakeInfoList(next, current);
		IMenuYaorozuEnhanceInfoData elementAtOrDefault = infoList.DataList.GetElementAtOrDefault(0);
		if (elementAtOrDefault == null)
		{
			return null;
		}
		return elementAtOrDefault.MakeEnhancePlate(parent, infoList);
	}
}
