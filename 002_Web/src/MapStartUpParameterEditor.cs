/*
 * Debug page that lists map parameters in a scroll view. The values come from the MapParameter
 * resource or, when useMapBodyParameter_ is set, from MapBody.Parameter. Because INIT is
 * conditional on TL_DEBUG, Start builds nothing when that symbol is undefined.
 */
using System.Diagnostics;
using UnityEngine;

public class MapStartUpParameterEditor : DebugPage
{
	[SerializeField]
	private bool useMapBodyParameter_;

	public override string Name => "マップ\nパラメータ";

	private MapParameterMasterData GetParam()
	{
		if (!useMapBodyParameter_)
		{
			return ResourceLoader.Load<MapParameterMasterData>("MapParameter", ResourceLoader.DataFolder.MapParameter);
		}
		return MapBody.Parameter;
	}

	private void Start()
	{
		INIT();
	}

	[Conditional("TL_DEBUG")]
	private void INIT()
	{
		MapParameterMasterData param = GetParam();
		DebugScrollView view = DebugScrollView.Create(base.transform);
		// These rows pass empty setters, so they only display each getter's current value.
		view.ADD("レーダー範囲", (int s) => { }, () => param.RaderRadius);
		view.ADD("HeadingUp", (float s) => { }, () => param.HeadingUpInterpCoef);
		view.ADD("Gps許容誤差[m]", (int s) => { }, () => param.GpsAllowErrorMeter);
		view.ADD("必須 Gps初期化時 許容誤差[m]", (int s) => { }, () => param.GpsInitAllowErrorMeter);
		view.ADD("希望 Gps初期化時 許容誤差[m] ", (int s) => { }, () => param.GpsInitDesireAllowErrorMeter);
		if (SingletonBehaviour<MapField>.IsValid)
		{
			MapInputMobile mapInput = SingletonBehaviour<MapField>.Instance.transform.Find("MapInput").GetComponent<MapInputMobile>();
			if (mapInput != null)
			{
				// Only this row writes back, changing the map input's bearing limit when a
				// MapField with a MapInput child is present.
				view.ADD("マップ回転制限角度", delegate(int s)
				{
					mapInput.BearingLimitDegree = s;
				}, () => mapInput.BearingLimitDegree);
			}
		}
	}
}
