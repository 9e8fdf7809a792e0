/*
 * Debug menu host for gameplay. Start wires the input: holding two fingers for over a second, or
 * using the keyboard axes, moves the fake GPS. It also forwards log output to the log viewer and
 * adds pages to the header. MoveGps adds a rotated offset in meters, and ADAPT_DEBUG_OFFSET
 * applies it to a location. The live offset is copied into LastDebugOffsetMeter only while the map
 * is movable. The static entry points compile away unless TL_DEBUG is defined and do nothing
 * without an instance.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Events;
using System;

/// <summary>
/// ゲーム中のデバッグ機能
/// </summary>
public class MapDebugStay : SingletonBehaviour<MapDebugStay>
{
	private CachedComponentFinder<Camera> cachedCamera_ = new CachedComponentFinder<Camera>(string.Empty);

	public static Camera DebugCamera
	{
		get
		{
			// Searches the children for the camera; without an instance the result is null.
			return SingletonBehaviour<MapDebugStay>.IsValid ? SingletonBehaviour<MapDebugStay>.Instance.cachedCamera_.GetComponentInChildren(SingletonBehaviour<MapDebugStay>.Instance.transform) : null;
		}
	}

	private CachedComponentFinder<MapDebugLogViewer> cachedLogViewer_ = new CachedComponentFinder<MapDebugLogViewer>("root/Canvas/TabGroup/Contents/Other/TabGroup/Contents/LuaLog/");

	private MapDebugLogViewer LogViewer
	{
		get
		{
			return cachedLogViewer_.GetComponent(transform);
		}
	}

	private Vector2 DebugOffsetMeter
	{
		get;
		set;
	}

	private Vector2 LastDebugOffsetMeter
	{
		get;
		set;
	}

	CommonDebugDisplayLog log_;

	private CachedComponentFinder<Canvas> cachedRootCanvas_ = new CachedComponentFinder<Canvas>("root/Canvas");
	private Canvas RootCanvas
	{
		get
		{
			return cachedRootCanvas_.GetComponent(transform);
		}
	}

	/// <summary>
	/// Meters per second of fake movement at full input, since MoveGps multiplies by deltaTime.
	/// </summary>
	private float gpsSpeed_ = 300f;
	public float GpsSpeed
	{
		get
		{
			return gpsSpeed_;
		}
		set
		{
			gpsSpeed_ = value;
		}
	}

	void Start()
	{
		// 2本指で1秒以上タッチし続けたらその方向へgpsを移動させる
		this.UpdateAsObservable()
			.Select(_ => TouchEx.GetTouchCount() == 2 ? Time.unscaledDeltaTime : -1)
			.Scan((sum, add) => add < 0 ? 0 : sum + add)
			.Where(t => t > 1f)
			.Subscribe(starling =>
			{
				// Doubles the first touch position and subtracts the screen size, so the screen
				// center maps to zero. Dividing by the game screen width gives a direction that
				// grows with the distance from the center.
				MoveGps((2 * (Vector2)TouchEx.GetPosition(0) - new Vector2(Screen.width, Screen.height)) / CameraUtility.GameScreenWidth);
			});

		// キーボードの入力を検知したらgpsを移動させる
		this.UpdateAsObservable()
			.Select(_ => new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")))
			.Where(v => v != Vector2.zero)
			.Subscribe(v => MoveGps(v));

		var touchCountStream = this.UpdateAsObservable()
			.Select(_ => TouchEx.GetTouchCount())
			.DistinctUntilChanged()
			.Where(c => c == 4);

		touchCountStream.Buffer(touchCountStream.Throttle(TimeSpan.FromMilliseconds(800)))
			.Where(x => x.Count >= 4)
			.Subscribe(_ => { });

		// Paired with RemoveListener in OnFinalize, so the logger stops calling into the viewer
		// once this object is finalized.
		DebugLogger.OnOutputLog.AddListener(LogViewer.OnOutputLog);

		var header = GetComponentInChildren<DebugHeader>(true);
		header.AddContent<CommonDebugWebError>(null);
		log_ = header.AddContent<CommonDebugDisplayLog>("ログ");
		header.AddContents("マルチ", new[] { typeof(MapDebugMulti), typeof(CommonDebugMultiHost), typeof(CommonDebugMultiLeavePoints) });
	}

	protected override void OnFinalize()
	{
		base.OnFinalize();

		DebugLogger.OnOutputLog.RemoveListener(LogViewer.OnOutputLog);
	}

	public void MoveGps(Vector2 dir)
	{
		bool keyPush = !Application.isMobilePlatform;
		// Moves only on non-mobile platforms while the map field is available; both the touch
		// stream and the keyboard stream pass through this check.
		if (!MapField.Available || !keyPush)
			return;

		// Rotating by minus the map bearing makes the input follow the rotated map; e.g. dir (1,0)
		// at 60 fps with speed 300 adds 5 meters per frame.
		dir = dir.Rotate(-MapField.Bearing);
		DebugOffsetMeter += dir * Time.deltaTime * GpsSpeed;
	}

	/// <summary>
	/// メニューを閉じる
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void CloseDebugMenu()
	{
		if (SingletonBehaviour<MapDebugStay>.IsValid)
			SingletonBehaviour<MapDebugStay>.Instance.RootCanvas.N(c => c.gameObject.SetActive(false));
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void OpenDebugMenu()
	{
		if (SingletonBehaviour<MapDebugStay>.IsValid)
			SingletonBehaviour<MapDebugStay>.Instance.RootCanvas.N(c => c.gameObject.SetActive(true));
	}

	/// <summary>
	/// デバッグ用の位置変更を追加する
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void ADD_DEBUG_OFFSET_METER(Vector2 offset)
	{
		if (SingletonBehaviour<MapDebugStay>.IsValid)
			SingletonBehaviour<MapDebugStay>.Instance.DebugOffsetMeter += offset;
	}

	/// <summary>
	/// 中心から指定座標だけ変位させた緯度経度を出力する
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void ADAPT_DEBUG_OFFSET(ref Location location)
	{
		if (SingletonBehaviour<MapDebugStay>.IsValid)
		{
			// While the map cannot move, the stored last offset is reused, so new input does not
			// shift the location until it can move again.
			if (MapBody.IsMovable)
				SingletonBehaviour<MapDebugStay>.Instance.LastDebugOffsetMeter = SingletonBehaviour<MapDebugStay>.Instance.DebugOffsetMeter;
			location = location.MovedMeterLocation(SingletonBehaviour<MapDebugStay>.Instance.LastDebugOffsetMeter);
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void RESET_DEBUG_OFFSET()
	{
		if (SingletonBehaviour<MapDebugStay>.IsValid)
			SingletonBehaviour<MapDebugStay>.Instance.DebugOffsetMeter = Vector2.zero;
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void LOG<T>(string key, T text)
	{
		if (!SingletonBehaviour<MapDebugStay>.IsValid)
			return;

	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void OBSERVE<T>(string key, Func<T> getter)
	{
		if (!SingletonBehaviour<MapDebugStay>.IsValid)
			return;

	}
}
