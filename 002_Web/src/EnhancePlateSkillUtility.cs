/*
 * Builds a UI plate for a skill that enhancement unlocks or raises. Info loads the skill's command
 * master data from its id, and its MakeEnhancePlate creates the plate. The constructor stores the
 * Info before calling MakePlate. MakePlate instantiates the cached prefab and fills in the slot
 * number, the skill name and the Release or Up marker. It also places a skill icon under
 * Body/PosSkillIcon.
 */
using UnityEngine;
using TMPro;

using starling;

public class EnhancePlateSkillUtility : EnhancePlateUtility
{
	MenuEquipmentSkillIcon	skillIcon_ = null;
	Info					copyInfo_ = null;

	CachedGameObject		cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseSkill");

	public EnhancePlateSkillUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, enhanceInfo)
	{
		copyInfo_ = copyInfo;
		// copyInfo_ has to be set before this call, because MakePlate reads it.
		MakePlate(RootTransform.Find(rootFindName));
	}

	protected override void MakePlate(Transform posPlate)
	{
		var obj = MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseSkill");
		// With no Info, only the bare prefab is created and skillIcon_ stays null.
		if (copyInfo_ == null)
		{
			return;
		}

		var textNumber = obj.transform.Find("Head/Number").GetComponent<TextMeshProUGUI>();
		textNumber.text = copyInfo_.Slot.ToString();

		var layout = obj.transform.Find("Body/Layout");
		var textAbility = layout.Find("TextSkillName").GetComponent<TextMeshProUGUI>();
		textAbility.text = copyInfo_.SkillMasterData.Name;
		var releaseObj = layout.Find("Release").gameObject;
		var upObj = layout.Find("Up").gameObject;
		// Shows Up when IsEvolve is true and Release otherwise.
		releaseObj.SetActive(!copyInfo_.IsEvolve);
		upObj.SetActive(copyInfo_.IsEvolve);

		var iconPos = obj.transform.Find("Body/PosSkillIcon") as RectTransform;
		// The icon object is kept in skillIcon_ so that it lives as long as this plate.
		skillIcon_ = new MenuEquipmentSkillIcon(iconPos);
		skillIcon_.SetIcon(copyInfo_.SkillMasterData);
	}

	public class Info : IMenuYaorozuEnhanceInfoData
	{
		public int Slot { get; private set; }
		public bool IsEvolve { get; private set; }
		public SkillCommandMasterData SkillMasterData { get; private set; }

		public Info(string skillId, bool isEvolve, int slot)
		{
			IsEvolve = isEvolve;
			Slot = slot;
			// The master data is loaded once, when the Info is created.
			SkillMasterData = SkillCommandMasterData.LoadSkill(skillId);
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			return new EnhancePlateSkillUtility(parent, this, enhanceInfo);
		}
	}
}
