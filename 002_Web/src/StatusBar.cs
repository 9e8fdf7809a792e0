/*
 * Spawns a status bar prefab and refreshes its battery, GPS, clock and network icons every half
 * second from a coroutine run on Owner. Initialize must come first, since it sets Owner and the
 * spawned statusBar_ that every child lookup is relative to. Update starts the loop only when no
 * handle is held. The handle is cleared by the coroutine's completion callback and by OnEnable,
 * after which the next Update starts a new loop. Battery values come from Android through
 * BatteryStatusForAndroid, built when the field is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using starling;
using TMPro;
using UnityEngine;

/// <summary>
/// 通知バーの動作コントローラー
/// </summary>
public class StatusBar {
	/// <summary>バッテリー残量 - 分割数</summary>
	private const int BatterySplitNum = 3;
	/// <summary>
	/// Index 0 separates the empty icon from the normal one, and index 1 switches the upper gauge
	/// segment.
	/// </summary>
	private readonly float[] BatteryLevelBaseTbl = new float[] { 0.2f, 0.7f, 1.0f };


	/// <summary>通知バーを格納しているトランスフォーム</summary>
	private Transform statusBar_;

	/// <summary>実行ループ</summary>
	System.Collections.IEnumerator updateLoop_;

	// バッテリ情報アクセスクラス
	private BatteryStatusForAndroid battery_ = new BatteryStatusForAndroid();

	// 生成用プレハブ
	private CachedGameObject statusBarPrafab_ = new CachedGameObject("UI/_Common/StatusBar/StatusBar");

	/// <summary>
	/// Each path is resolved under statusBar_, the spawned prefab instance.
	/// </summary>
	private CachedComponentFinder<Transform> cachedBatteryCharge_ 
		= new CachedComponentFinder<Transform>("Right/BatterySpace/BatteryCharge");
	private CachedComponentFinder<Transform> cachedBattery_
		= new CachedComponentFinder<Transform>("Right/BatterySpace/Battery");
	private CachedComponentFinder<Transform> cachedBatteryEmpty_
		= new CachedComponentFinder<Transform>("Right/BatterySpace/BatteryEmpty");
	private CachedComponentFinder<TextMeshProUGUI> cachedBatteryValue_
		= new CachedComponentFinder<TextMeshProUGUI>("Right/BatteryLimit/TextLimit");
	private CachedComponentFinder<Transform> cachedGPS_
		= new CachedComponentFinder<Transform>("Right/GPS");
	private CachedComponentFinder<TextMeshProUGUI> cachedHour_
		= new CachedComponentFinder<TextMeshProUGUI>("Left/Time/TextHour");
	private CachedComponentFinder<TextMeshProUGUI> cachedMinutes_
		= new CachedComponentFinder<TextMeshProUGUI>("Left/Time/TextMinutes");
	private CachedComponentFinder<Transform> cachedWifi_
		= new CachedComponentFinder<Transform>("Left/WiFiSpace");
	private CachedComponentFinder<Transform> cachedSignal_ = 
		new CachedComponentFinder<Transform>("Left/SignalSpace");
	private CachedComponentFinder<Transform> cachedNonSignal_ = 
		new CachedComponentFinder<Transform>("Left/OutsideSpace");

	/// <summary>バッテリー残量を取得する。</summary>
	/// <returns>バッテリー残量[0-1]</returns>
	private float GetBatteryLevel() {
		return battery_.GetBatteryLevel();
	}

	/// <summary>充電中かどうか</summary>
	/// <returns>真：充電中</returns>
	/// <returns>偽：充電中以外</returns>
	private bool IsBatteryCharging() {
		return battery_.IsBatteryCharging();
	}


	/// <summary>バッテリー - 充電中</summary>
	private Transform BatteryCharge { get {
		return cachedBatteryCharge_.GetComponent(statusBar_);
	} }

	/// <summary>バッテリー</summary>
	private Transform Battery { get {
		return cachedBattery_.GetComponent(statusBar_);
	} }

	/// <summary>バッテリー - 充電していない</summary>
	private Transform BatteryEmpty { get {
		return cachedBatteryEmpty_.GetComponent(statusBar_);
	} }

	/// <summary>バッテリー - 残量数値</summary>
	private TextMeshProUGUI BatteryValue {
		get {
			return cachedBatteryValue_.GetComponent(statusBar_);
		}
	}

	/// <summary>位置情報取得 - GPS</summary>
	private Transform GPS {
		get {
			return cachedGPS_.GetComponent(statusBar_);
		}
	}

	/// <summary>時刻 - 時 </summary>
	private TextMeshProUGUI Hour {
		get {
			return cachedHour_.GetComponent(statusBar_);
		}
	}

	/// <summary>タイム - 分</summary>
	private TextMeshProUGUI Minutes {
		get {
			return cachedMinutes_.GetComponent(statusBar_);
		}
	}

	/// <summary>Wi-Fi接続</summary>
	private Transform Wifi {
		get {
			return cachedWifi_.GetComponent(statusBar_);
		}
	}
	
	/// <summary>4G回線による通信</summary>
	private Transform Signal {
		get {
			return cachedSignal_.GetComponent(statusBar_);
		}
	}
	
	/// <summary>圏外による非通信</summary>
	private Transform NonSignal {
		get {
			return cachedNonSignal_.GetComponent(statusBar_);
		}
	}

	/// <summary>
	/// Hosts the update coroutine, so it must be active for the icons to refresh.
	/// </summary>
	private MonoBehaviour Owner { get; set; }
	public void Initialize(Transform transform, MonoBehaviour owner) {
		Owner = owner;

		// 生成する。
		var obj = GameObject.Instantiate<GameObject>(statusBarPrafab_.I, transform, false);
		statusBar_ = obj.transform;
	}

	/// <summary>有効にされた </summary>
	public void OnEnable() {
		// 実行を初期化する
		updateLoop_ = null;
	}

	/// <summary>更新</summary>
	public void Update () {
		// 実行している場合は終了
		if (updateLoop_ != null) {
			return;
		}
	
		// 待ち時間
		var wait = new WaitForSeconds (0.5f);
		
		// 実行ループ
		updateLoop_ = UpdateLoop (wait);
		// Coroutines on Owner stop if its GameObject is deactivated, which leaves updateLoop_ set
		// until OnEnable clears it.
		MonoBehaviourEx.StartCoroutine (Owner, updateLoop_, () => {
			updateLoop_ = null;
		});
	}
	
	/// <summary>実行ループ</summary>
	/// <param name="waitFunc">待機時間 </param>
	/// <returns>コルーチンオブジェクト</returns>
	private IEnumerator UpdateLoop(WaitForSeconds waitFunc)
	{
		// Never ends on its own; one WaitForSeconds is reused for every half-second wait.
		while (true)
		{
			// 有効化されているか
			if (statusBar_ != null) {
				// バッテリーの残量を更新
				UpdateBattery ();
				// 位置情報を取得しているか
				UpdateGPS ();
				// 時間を更新
				UpdateTime ();
				// 通信が可能かどうか
				UpdateConnection ();
			}

			// 待機処理
			yield return waitFunc;
	 	}
	}

	/// <summary>バッテリーの残量を更新する。</summary>
	private void UpdateBattery() {
		float quantity = GetBatteryLevel();
		bool isCharge = IsBatteryCharging();
		bool isBatteryCharge = isCharge;
		// Exactly one of the three icons is shown: charging wins; otherwise 0.15 shows the empty
		// icon (0.2 does too, via >=) and 0.5 shows the normal one.
		bool isBattery = (isCharge == false && BatteryLevelBaseTbl[0] < quantity);
		bool isBatteryEmpty = (isCharge == false && BatteryLevelBaseTbl[0] >= quantity);

		// 充電中
		BatteryCharge.gameObject.SetActive(isBatteryCharge);
		Battery.gameObject.SetActive(isBattery);
		BatteryEmpty.gameObject.SetActive(isBatteryEmpty);

		if (isBattery) {
			// With the normal icon shown, 0.8 turns BatteryGauge01 on and 0.5 turns it off.
			bool isBatteryGauge01 = (BatteryLevelBaseTbl[1] < quantity);
			Battery.Find("BatteryGauge01").gameObject.SetActive(isBatteryGauge01);
		}

		// Shows a whole percentage rounded up, so 0.421 gives 43.
		BatteryValue.text = Mathf.Ceil(quantity * 100f).ToString();
	}

	/// <summary>GPSの使用状況を更新する。</summary>
	private void UpdateGPS()
	{
		GPS.gameObject.SetActive(Geometry.IsEnabledByUser);
	}

	/// <summary>時刻を更新する。</summary>
	private void UpdateTime()
	{
		// 時を更新
		Hour.text = System.DateTime.Now.Hour.ToString();
		// Minutes are zero-padded, so 5 becomes 05, while the hour is not, so 9 stays 9.
		Minutes.text = "{0:D2}".Formats(System.DateTime.Now.Minute);
	}

	/// <summary>接続状況を更新する。</summary>
	private void UpdateConnection() {
		// internetReachability holds a single value, so exactly one of the three icons is shown.
		bool isConnectWifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		bool isConnectSignal = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		bool isOutside = Application.internetReachability == NetworkReachability.NotReachable;

		Wifi.gameObject.SetActive(isConnectWifi);
		Signal.gameObject.SetActive(isConnectSignal);
		NonSignal.gameObject.SetActive(isOutside);
	}

	/// <summary>バッテリー情報アクセスクラス</summary>
	public class BatteryStatusForAndroid {
		/// <summary>android.os.BatteryManager.BATTERY_STATUS_CHARGING</summary>
		private const int BATTERY_STATUS_CHARGING = 2;

		/// <summary>
		/// Fetched once in the constructor and reused by every query.
		/// </summary>
		private AndroidJavaClass class_;
		private AndroidJavaObject activity_;
		private AndroidJavaObject context_ ;
		private AndroidJavaObject intentBatteryChanged_;

		/// <summary>コンストラクタ</summary>
		public BatteryStatusForAndroid()
		{
			class_ = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity_ = class_.GetStatic<AndroidJavaObject>("currentActivity");
			context_ = activity_.Call<AndroidJavaObject>("getApplicationContext");
			intentBatteryChanged_ = new AndroidJavaObject("android.content.IntentFilter",
				"android.intent.action.BATTERY_CHANGED");
		}
		
		/// <summary>バッテリー残量を取得する。</summary>
		/// <returns>バッテリー残量[0-1]</returns>
		public float GetBatteryLevel()
		{
			// registerReceiver with a null receiver returns the last sticky BATTERY_CHANGED intent
			// without registering anything.
			AndroidJavaObject intentBattery = context_.Call<AndroidJavaObject>("registerReceiver", 
				null, intentBatteryChanged_);
			// level is read as a percentage, so 65 becomes 0.65; a missing extra gives 0.
			int level = intentBattery.Call<int>("getIntExtra", "level", 0);
			return level / 100f;
		}
		
		/// <summary>充電中かどうか</summary>
		/// <returns>真：充電中</returns>
		/// <returns>偽：充電中以外</returns>
		public bool IsBatteryCharging()
		{
			AndroidJavaObject intentBattery = context_.Call<AndroidJavaObject>("registerReceiver", 
				null, intentBatteryChanged_);
			int status = intentBattery.Call<int>("getIntExtra", "status" , 0);
			// Only BatteryManager status 2 counts, so a full battery still on the charger reports
			// false.
			return status == BATTERY_STATUS_CHARGING;
		}
	}
}
