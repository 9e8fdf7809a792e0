/*
 * Shows a map sprite in front of a dedicated camera, tilted and scaled to fill the view. Start
 * waits frame by frame until the battle data exposes a MapFieldOperator. It then takes the
 * operator's sprite, saves its zoom and applies zoom, Y position, FOV and tilt from the
 * BattleMapImageParameter asset. On each frame with a valid sprite, SetAdjustScale rescales the
 * sprite from the camera geometry. The operator renders just before the map camera draws.
 * OnFinalize restores the saved zoom.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Assertions;

public class BattleMapImage : SingletonBehaviour<BattleMapImage> {
	[SerializeField]
	private Camera mapImageCamera_;
	/// <summary>
	/// Returns null when no singleton instance is valid.
	/// </summary>
	private static Camera MapImageCamera {
		get { return SingletonBehaviour<BattleMapImage>.IsValid ? SingletonBehaviour<BattleMapImage>.Instance.mapImageCamera_ : null; }
	}
	private CachedComponentFinder<SpriteRenderer> mapImage_ = new CachedComponentFinder<SpriteRenderer>(string.Empty);
	private static SpriteRenderer MapImage {
		get { return SingletonBehaviour<BattleMapImage>.IsValid ? SingletonBehaviour<BattleMapImage>.Instance.mapImage_.GetComponent(SingletonBehaviour<BattleMapImage>.Instance.transform) : null; }
	}
	private starling.CachedObject<BattleMapImageParameter> param_ = new starling.CachedObject<BattleMapImageParameter>("BattleMapImageParameter", ResourceLoader.DataFolder.BattleParameter);
	private BattleMapImageParameter Param {
		get { return param_.I; }
	}
	private MapFieldOperator Operator { get; set; }
	private float Fov {
		set {
			if(IsValidSprite) {
				MapImageCamera.fieldOfView = Mathf.Clamp(value, 0, 90);
			}
		}
	}
	private float Rotate {
		set {
			if(IsValidSprite) {
				// Keeps the tilt under 90 minus half the FOV. Example: FOV 54 gives a half of 27;
				// a value of 70 leaves 20 ≤ 27, so it becomes max(0, (int)63 - 2) = 61.
				if(90 - value <= MapImageCamera.fieldOfView / 2) {
					value = Mathf.Max(
						0, (int)(90 - MapImageCamera.fieldOfView / 2) - 2
					);
				}
				MapImage.transform.SetLocalEulerAngleX(Mathf.Clamp(value, 0, 90));
			}
		}
	}
	private float PosY {
		set {
			if(IsValidSprite) {
				MapImage.transform.SetPosY(value);
			}
		}
	}
	private bool IsMapImageInitialized { get; set; }

	private float Zoom {
		set {
			if(IsValidSprite) {
				// The zoom is clamped to 15..18 before it reaches the operator.
				Operator.SetZoom(Mathf.Clamp(value, 15, 18));
			}
		}
	}
	private float LastMapZoom { get; set; }

	private void Start() {
		this.UpdateAsObservable()
			.Where(_ => IsValidSprite)
			.Subscribe(_ => {
				this.SetAdjustScale();
			});

		this.UpdateAsObservable()
			.Select(_ => Battle.GetGameData().N(g => g.MapImageOperator))
			.Where(op => op!=null)
			.FirstOrDefault()
			.Subscribe(op => {
				this.Operator = op;
				MapImage.sprite = Operator.MapSprite;
				// Saved before the parameter zoom overrides it, so OnFinalize can restore it.
				this.LastMapZoom = this.Operator.GetZoom();
				this.Zoom = Param.Zoom;
				this.PosY = Param.PosY;
				this.Fov = Param.Fov;
				this.Rotate = Param.Rotate;
				StartCoroutine(WaitForRenderCompolete());
			});

		// A static event handler; OnFinalize removes it.
		Camera.onPreRender += ON_CAMERA_PRERENDER;
	}

	protected override void OnFinalize() {
		base.OnFinalize();

		Camera.onPreRender -= ON_CAMERA_PRERENDER;
		// The check skips the default 0 that stays when no operator was ever found.
		if(LastMapZoom > 1f) {
			this.Operator.N(o => {
				o.SetZoom(this.LastMapZoom);
			});
		}
	}

	private IEnumerator WaitForRenderCompolete() {
		yield return Operator.WaitForRenderComplete();
		this.IsMapImageInitialized = true;
	}

	private void SetAdjustScale() {
		float verticalScale = this.GetVerticalScale();
		float horizontalScale = this.GetHorizontalScale();
		// Takes the larger scale so the sprite covers both directions. Nothing changes when both
		// scales are -1.
		if(verticalScale > 0 || horizontalScale > 0) {
			MapImage.transform.SetLocalScale2D(Vector2.one * Mathf.Max(verticalScale, horizontalScale));
		}
	}

	private float GetVerticalScale() {
		if(!IsValidSprite) {
			return -1;
		}

		float halfCameraFovV = MapImageCamera.fieldOfView / 2;
		// Reads and re-tilts this object's own transform. The angle is 90 minus euler X. If half
		// the FOV reaches it, or it leaves 0..90, it is reset to half FOV + 1. Example: FOV 54 and
		// angle 20 set euler X to 62.
		float mapImageRotationAngle = 90 - transform.GetLocalEulerAngleX();
		if(halfCameraFovV >= mapImageRotationAngle
		|| mapImageRotationAngle > 90 || mapImageRotationAngle < 0) {
			transform.SetLocalEulerAngleX(90 - (halfCameraFovV + 1));
		}

		float halfCameraFovVRad = (MapImageCamera.fieldOfView / 2) * Mathf.Deg2Rad;
		float mapImageRotationAngleRad = (90 - transform.GetLocalEulerAngleX()) * Mathf.Deg2Rad;

		if(mapImageRotationAngleRad - halfCameraFovVRad > Mathf.Epsilon && MapImage.sprite != null) {
			float normAlphaRad = halfCameraFovVRad;

			float distanceFromCameraMId = Mathf.Abs(MapImageCamera.transform.GetPosZ() - MapImage.transform.GetPosZ());
			float distanceFromCameraMIy = Mathf.Abs(mapImageCamera_.transform.GetPosY() - MapImage.transform.GetPosY());
			float mapImagePos = MapImage.transform.GetPosY();
			// Clamps the sprite's Y to 0 up to just under distance × tan(half FOV), the top of the
			// view at that depth.
			if(mapImagePos < 0) {
				MapImage.transform.SetPosY(0);
			} else if(mapImagePos > distanceFromCameraMId * Mathf.Tan(normAlphaRad)) {
				MapImage.transform.SetPosY(distanceFromCameraMId * Mathf.Tan(normAlphaRad) - 0.01f);
			}

			// The law of sines gives the visible length h along the tilted plane. Dividing h by
			// the sprite's half height gives the scale.
			distanceFromCameraMId -= distanceFromCameraMIy / Mathf.Tan(mapImageRotationAngleRad);
			float h = distanceFromCameraMId * Mathf.Sin(normAlphaRad)
				/ Mathf.Sin(mapImageRotationAngleRad - normAlphaRad)
				- distanceFromCameraMIy / Mathf.Sin(mapImageRotationAngleRad);

			return h / MapImage.sprite.bounds.extents.y;
		}
		return -1f;
	}

	private float GetHorizontalScale() {
		if(!IsValidSprite) {
			return -1;
		}

		float mapImageRotationAngleRad = (90 - transform.GetLocalEulerAngleX()) * Mathf.Deg2Rad;
		// The depth of the sprite's far edge is its centre z plus half its height × cos(tilt).
		// Depth × tan(half horizontal FOV) is the visible half width.
		float distanceFromCameraM = Mathf.Abs(MapImage.transform.GetPosZ() + MapImage.sprite.bounds.extents.y * Mathf.Cos(mapImageRotationAngleRad) - mapImageCamera_.transform.GetPosZ());
		float horizontalSize = distanceFromCameraM * Mathf.Tan(MapImageCamera.HorizontalFieldOfViewRad() / 2);
		return horizontalSize / MapImage.sprite.bounds.extents.x;
	}

	private static bool IsValidSprite {
		get { return MapImage.N(i => i.sprite != null) && MapImageCamera != null && SingletonBehaviour<BattleMapImage>.Instance.Operator != null; }
	}

	private void ON_CAMERA_PRERENDER(Camera camera){
		if(camera == MapImageCamera && Operator != null) {
			Operator.Render();
		}
	}

	/// <summary>
	/// Conditional("TL_DEBUG"): calls to these setters are removed unless TL_DEBUG is defined. The
	/// getters stay.
	/// </summary>
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_MAP_IMAGE_ANGLE(int angle) {
		if(IsValidSprite) {
			SingletonBehaviour<BattleMapImage>.Instance.Rotate = angle;
		}
	}
	public static int GET_MAP_IMAGE_ANGLE() {
		return IsValidSprite ? (int)MapImage.transform.GetLocalEulerAngleX() : 0;
	}
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_MAP_CAMERA_FOV(int angle) {
		if(IsValidSprite) {
			SingletonBehaviour<BattleMapImage>.Instance.Fov = angle;
		}
	}
	public static int GET_MAP_CAMERA_FOV() {
		// Returns 60 when the sprite is not valid.
		return IsValidSprite ? (int)MapImageCamera.N(c => c.fieldOfView) : 60;
	}
	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_MAP_POS_Y(float y) {
		if(IsValidSprite) {
			SingletonBehaviour<BattleMapImage>.Instance.PosY = y;
		}
	}
	public static float GET_MAP_POS_Y() {
		return IsValidSprite ? MapImage.transform.GetPosY() : 0;
	}
	public static float GET_MAP_POS_Y_LIMIT() {
		// Unlike the other getters, this does not check IsValidSprite.
		float distanceFromCameraM = Mathf.Abs(MapImageCamera.transform.GetPosZ() - MapImage.transform.GetPosZ());
		float halfCameraFovVRad = (MapImageCamera.fieldOfView / 2) * Mathf.Deg2Rad;
		return distanceFromCameraM * Mathf.Tan(halfCameraFovVRad);
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_MAP_ZOOM(float zoom) {
		if(IsValidSprite) {
			SingletonBehaviour<BattleMapImage>.Instance.Zoom = zoom;
		}
	}
}
