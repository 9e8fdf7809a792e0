/*
 * Builds a UI plate for an ability that enhancement unlocks or raises. Info loads the ability's
 * master data from its id, and its MakeEnhancePlate creates the plate. The constructor stores the
 * Info and then builds the plate. It instantiates the cached prefab under the child found by the
 * base's rootFindName and fills in the slot number, the ability name and the Release or Up marker.
 */
using UnityEngine;
using TMPro;
using starling;

public class EnhancePlateAbilityUtility : EnhancePlateUtility
{
	Info				copyInfo_ = null;

	CachedGameObject	cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseAbility");


	public EnhancePlateAbilityUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, enhanceInfo)
	{
		copyInfo_ = copyInfo;
		// copyInfo_ is assigned first because MakePlate reads it.
		MakePlate(RootTransform.Find(rootFindName));
	}

	protected sealed override void MakePlate(Transform posPlate)
	{
		var obj = MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseAbbillity");

		// With no Info, the prefab is still instantiated but its texts and markers are left as
		// they are.
		if(copyInfo_ == null)
		{
			return;
		}

		var textNumber = obj.transform.Find("Head/Number").GetComponent<TextMeshProUGUI>();
		textNumber.text = copyInfo_.Slot.ToString();

		var layout = obj.transform.Find("Body/Layout");
		var textAbility = layout.Find("TextAbility00").GetComponent<TextMeshProUGUI>();
		textAbility.text = copyInfo_.AbilityMasterData.name_;
		var releaseObj = layout.Find("Release").gameObject;
		var upObj = layout.Find("Up").gameObject;
		// Exactly one marker is visible: Up when IsEvolve is true, Release when it is false.
		releaseObj.SetActive(!copyInfo_.IsEvolve);
		upObj.SetActive(copyInfo_.IsEvolve);
	}


	public class Info : IMenuYaorozuEnhanceInfoData
	{
		public int Slot { get; private set; }
		public bool IsEvolve { get; private set; }
		public AbilityMasterData AbilityMasterData { get; private set; }

		public Info(string abilityId, bool isEvolve, int slot)
		{
			IsEvolve = isEvolve;
			Slot = slot;
			// The master data is loaded once, when the Info is created.
			AbilityMasterData = AbilityMasterData.Load(abilityId);
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			return new EnhancePlateAbilityUtility(parent, this, enhanceInfo);
		}
	}
}
