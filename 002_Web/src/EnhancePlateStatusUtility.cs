/*
 * Shared base for the plates that show a single number. Each subclass picks its prefab in
 * MakeObject, and the sealed MakePlate here writes StatusInfo.Amount into Body/Layout/TextNumber.
 */
using UnityEngine;
using TMPro;

using starling;

public abstract class EnhancePlateStatusUtility : EnhancePlateUtility
{
	public abstract class StatusInfo
	{
		public int Amount { get; private set; }

		public StatusInfo(int amount)
		{
			Amount = amount;
		}
	}

	protected StatusInfo copyInfo_ = null;

	protected abstract GameObject MakeObject(Transform posPlate);

	public EnhancePlateStatusUtility(Transform parent, StatusInfo copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, enhanceInfo)
	{
		copyInfo_ = copyInfo;
		// The Info is stored before MakePlate runs, and MakePlate calls the subclass's MakeObject.
		MakePlate(RootTransform.Find(rootFindName));
	}

	protected sealed override void MakePlate(Transform posPlate)
	{
		var obj = MakeObject(posPlate);

		// With no Info, the instantiated prefab keeps its default number.
		if (copyInfo_ == null)
		{
			return;
		}

		var textNumber = obj.transform.Find("Body/Layout/TextNumber").GetComponent<TextMeshProUGUI>();
		textNumber.text = copyInfo_.Amount.ToString();
	}
}
