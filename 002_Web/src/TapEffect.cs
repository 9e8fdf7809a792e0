/*
 * Singleton that owns two pre-spawned tap particles, one per input slot. Each frame it records a
 * key or mouse press in the editor, or touch releases on a device. It then places that slot's
 * particle at the tapped point in canvas reference-resolution units. Every particle that has been
 * activated is advanced by unscaled time, so effects play even with timeScale at 0.
 * SetCanvasScaler must be called before the first tap, because placement reads canvasScale_.
 */
using starling;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面をタップしたときに表示させるタップエフェクト
/// </summary>
public class TapEffect : SingletonBehaviour<TapEffect> {
	/// <summary>実装時の管理クラス</summary>
	private class Impl {
		public Transform root_;
		public ParticleSystem particle_;
		public bool isActive_;
	}
	/// <summary>
	/// Slot i of impls_ serves slot i of inputData_.
	/// </summary>
	private Impl[] impls_;

	/// <summary>入力の記憶用</summary>
	private class InputData {
		public bool isTaped_;
		public Vector2 pos_;
	}
	private InputData[] inputData_ = null;

	CanvasScaler canvasScale_;
	
	// オブジェクトのキャッシュ
	private CachedGameObject cacheObj_  = new CachedGameObject("Effect/UiEffect/UiTapA");
	
	private const int maxInput_ = 2;

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start () {	
		impls_ = new Impl[maxInput_];
		inputData_ = new InputData[maxInput_];
		GameObject obj;

		for(int i = 0; i < maxInput_; ++i){
			// オブジェクトを作る
			obj = UnityEngine.Object.Instantiate(cacheObj_.I, this.transform) as GameObject;
			obj.name = "UiTapA_" + i;

			// 情報の作成
			Impl _impl = new Impl();
			_impl.root_ = obj.transform;
			_impl.particle_ = _impl.root_.Find("AllScale/BaseRing").GetComponent<ParticleSystem>();
			_impl.isActive_ = false;

			var emisson = _impl.particle_.emission;
			// Emission stays off until the slot is first tapped.
			emisson.enabled = false;

			impls_[i] = _impl;

			// 入力の初期化
			InputData _inputData = new InputData();
			_inputData.isTaped_ = false;
			_inputData.pos_ = new Vector2(0, 0);

			inputData_[i] = _inputData;
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update () {
		#region 入力判定

		// エディタの場合はマウスをチェック
		if(Application.isEditor) {
			// Only slot 0 is used here, and any key press also counts, placed at the mouse
			// position.
			inputData_[0].isTaped_ = Input.anyKeyDown;

			if(inputData_[0].isTaped_ == true){
				inputData_[0].pos_ = new Vector2(Input.mousePosition.x , Input.mousePosition.y);
			}

		}else {
			// 実機はタッチをチェック
			for(int i = 0; i < maxInput_; i++){
				if(i < Input.touchCount){
					var _touch = Input.touches[i];
					// Fires on release, with touches taken by their index in Input.touches; slots
					// past touchCount keep old values, which the reset below stops from replaying.
					inputData_[i].isTaped_ = (_touch.phase == TouchPhase.Ended);
					inputData_[i].pos_ = new Vector2(_touch.position.x, _touch.position.y);
				}
			}
		}
		#endregion

		for(int i = 0; i < maxInput_; ++i){
			InputData _inputData = inputData_[i];

			// 入力がない場合は処理を行わない。
			if(_inputData.isTaped_ == false){
				continue;
			}
			// 次回の判定の為に入力を偽に
			_inputData.isTaped_ = false;
			
			// 画面のアスペクト比
			var metricAspectRatio = CameraUtility.Width / CameraUtility.Height;

			// 基準になるアスペクト比と画面の幅
			var standardAspectRatio = canvasScale_.referenceResolution.x /  canvasScale_.referenceResolution.y;

			// 画面の手前に表示するからアスペクト比が小さい場合は大きくする。
			var baseScale = metricAspectRatio / standardAspectRatio;
			// For example, a 1080x1920 reference gives 0.5625; a screen ratio of 0.75 yields size
			// 1.33, while any ratio at or below 0.5625 keeps size 1.
			var size = baseScale > 1.0f ? baseScale : 1.0f;
		
			// 管理クラスを取得する。
			var _impl = impls_[i];
			
			// パーティクルを表示させる
			var emission = _impl.particle_.emission;
			emission.enabled = true;
			_impl.isActive_ = true;

			// 一度ゼロで実行させて位置を更新させる。
			_impl.particle_.Simulate(0.0f, true, true);

			// タップされた位置（-0.5〜0.5の範囲）
			var rateX = _inputData.pos_.x / UnityEngine.Screen.width - 0.5f;
			var rateY = _inputData.pos_.y / UnityEngine.Screen.height - 0.5f;

			// 画面のデータをもとに描画されるであろう位置を探す。
			Vector3 position = new Vector3(canvasScale_.referenceResolution.x * rateX * size, 
				canvasScale_.referenceResolution.y * rateY * size , 0);
			
			// 位置の設定
			_impl.root_.localPosition = position;

			// 描画順を最後に設定
			_impl.root_.SetAsLastSibling();
		}
		
		// 有効なパーティクルを再生する。
		foreach(var _impl in impls_) {
			if(_impl.isActive_ == false){
				continue;
			}

			// モジュールの更新のみを再生する。
			_impl.particle_.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}

	/// <summary>
	/// CanvasScalerを設定する。
	/// </summary>
	/// <param name="canvasScale">CanvasScaler</param>
	public void SetCanvasScaler(CanvasScaler canvasScale){
		canvasScale_ = canvasScale;
	}
}
