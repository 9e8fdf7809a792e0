/*
 * Debug panel that keeps map controls in step with the live map. OnEnable copies zoom, bearing and
 * GPS speed into the sliders and the speed field, and the Change handlers write edits back,
 * converting units on the way. Update passes virtual pad deltas to the simulated GPS. Start
 * mirrors the speed-limit dialog's speed into a label, and a static hook reads the speed-limit
 * toggle. DebugStart loads scene, user and editor data, then starts a quest.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;


public class MapDebugCommon : SingletonBehaviour<MapDebugCommon>
{
	[SerializeField] UnityEngine.UI.Text mapScaleText_ = null;

	private CachedComponentFinder<VirtualPad> cachedVPad_ = new CachedComponentFinder<VirtualPad>(string.Empty);
	private CachedComponentFinder<Slider> cachedScale_ = new CachedComponentFinder<Slider>("Header/Column2");
	private CachedComponentFinder<Slider> cachedRotate_ = new CachedComponentFinder<Slider>("Header/Column3/Contents/MapScaleSlider");
	private CachedComponentFinder<Text> cachedSpeedLimitText_ = new CachedComponentFinder<Text>("SpeedLimit/Speed/Value");
	private CachedComponentFinder<Toggle> cachedSpeedLimitCheckToggle_ = new CachedComponentFinder<Toggle>("SpeedLimit/Toggle");
	private CachedComponentFinder<InputField> cachedMoveSpeedField_ = new CachedComponentFinder<InputField>("Header/Column1/Contents/MoveSpeed");

	private VirtualPad VPad => cachedVPad_.GetComponentInChildren(transform);
	private Slider CachedScale => cachedScale_.GetComponentInChildren(transform);
	private Slider CachedRotate => cachedRotate_.GetComponent(transform);
	private Text SpeedLimitText => cachedSpeedLimitText_.GetComponent(transform);
	private Toggle SpeedLimitCheckToggle => cachedSpeedLimitCheckToggle_.GetComponent(transform);
	private InputField MoveSpeedField => cachedMoveSpeedField_.GetComponent(transform);


	private void OnEnable()
	{
		if (MapField.Available)
		{
			// Both sliders work in 0..1: the bearing is divided by 360, so 90 degrees shows as
			// 0.25, the inverse of ChangeMapBearing.
			CachedScale.value = MapField.NormalizedZoom;
			CachedRotate.value = MapField.Bearing / 360.0f;

			SpeedLimitCheckToggle.isOn = true;
		}

		if (MapDebugStay.IsValid)
		{
			// Shows GpsSpeed times 3.6 rounded up, e.g. 3.0 becomes 10.8 and is shown as 11;
			// ChangeGpsSpeed divides by 3.6 when writing back.
			MoveSpeedField.text = ((int)Mathf.Ceil(MapDebugStay.Instance.GpsSpeed * 3.6f)).ToString();
		}
	}

	private void Start()
	{
		if (MapSpeedLimitDialog.IsValid) { }

		// Polls every frame until the dialog exists and takes only its first instance; if this
		// object is destroyed first, FirstOrDefault emits null, which the check below skips.
		this.UpdateAsObservable()
		    .Where(x => MapSpeedLimitDialog.IsValid)
		    .Select(x => MapSpeedLimitDialog.Instance)
		    .FirstOrDefault()
		    .Subscribe(instance =>
		    {
			    if (instance != null)
			    {
				    instance.MoveSpeedAsObservable()
				            .DistinctUntilChanged(x => x)
				            .Subscribe(speed => { SpeedLimitText.text = "{0}".Formats(speed); });
			    }
		    });
	}

    private bool AvailableWithLog
    {
        get
        {
            if (MapBody.Available == false)
            {
            }
            return MapBody.Available;
        }
    }

	public void DebugStart()
	{
		// The coroutine runs on the MapDebugStay instance, so it is tied to that object's lifetime
		// rather than this panel's.
		MapDebugStay.Instance.StartCoroutine(DebugStartCoroutine());
	}

	private IEnumerator DebugStartCoroutine()
	{
		DontDestroyObjects.LoadIfNotExits();
		yield return MapScenarioObjects.LoadScenarioScene();

		yield return Singleton<LoadUserData>.Instance.Load();

		using (var sync = SaveLoadUtility.LoadByLocal<MapStartUpEditorData>())
		{
			yield return sync;

			MapStartUpEditorData save = sync.Result;
			if (!sync.IsSucceed)
				save = new MapStartUpEditorData();
			QuestMasterData quest = QuestMasterData.Load(save.questId_);
			
			yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_OUT, 0.5f);

			var party =
				BattleStartUpPartySetting.GetPartyList(save.partyList_)
					.Select(p => new QuestCharacterData(p.YaorozuData))
					.ToList();
			HelperData helper = new HelperData(0UL, "test", 1, false, false);
			MapBody.Instance.StartQuest(new QuestStartDataFromSally(quest, party, 0, helper));
		}
	}

	public void DebugReload()
	{
		MapBody.Instance.RelocateMap();
	}

	void Update()
    {
        if (MapDebugStay.IsValid == false)
            return;

		var vpadDelta = VPad == null ? Vector2.zero : VPad.Delta; 
		if (vpadDelta != Vector2.zero)
		{
			MapDebugStay.Instance.MoveGps(vpadDelta);
		}
    }

	public void ChangeGpsSpeed(string text)
	{
		if (string.IsNullOrEmpty(text) || !MapDebugStay.IsValid)
			return;

		int speed;
		if (!int.TryParse(text, out speed))
			return;

		if (!AvailableWithLog)
			return;

		// Input is read in the displayed unit, e.g. "36" sets GpsSpeed to 10.
		MapDebugStay.Instance.GpsSpeed = speed / 3.6f;
	}

	public void ChangeMapScale(float value)
	{
		if (!AvailableWithLog)
			return;

		MapField.NormalizedZoom = value;
		mapScaleText_.text = "スケール(" + value.ToString() + ")";
	}

	public void ChangeMapBearing(float value)
	{
		if (!AvailableWithLog)
			return;

		MapBody.Instance.MapData.SetOrientationMode(MapOrientationMode.Custom);
		// The map is switched to custom orientation before the bearing is written; slider values
		// 0..1 map to 0..360 degrees, e.g. 0.5 to 180.
		MapField.Bearing = value * 360.0f;
	}


	public void DebugClear()
	{
		MapDebugMission.DebugClear();
	}

	public void DebugFailed()
	{
		if (!MapBody.MapFieldUpdatable)
			return;
		if (TapguardManager.Running)
			return;

		QuestGameData game = MapBody.Instance.GameData;
		// Zeroes HP for every party member, then reports the current action as finished; skipped
		// while the map field cannot update or a tap guard is running.
		foreach (QuestCharacterData player in game.PartyList)
			player.Hp = 0;

		MapActionExecuter.Instance.OnActionFinished();
	}

	/// <summary>
	/// Conditional means calls compile only where TL_DEBUG is defined; when the panel exists and
	/// its toggle is off, the caller's over-limit flag is cleared.
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void IGNORE_SPEED_LIMIT_CHECK(ref bool isOverLimit)
	{
		if (MapDebugCommon.IsValid && !Instance.SpeedLimitCheckToggle.isOn)
		{
			isOverLimit = false;
		}
	}
}
