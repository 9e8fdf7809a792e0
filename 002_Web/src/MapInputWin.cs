/*
 * Drives map zoom and rotation from the mouse. One per-frame stream runs only while the map is
 * available, movable and not animating, and it feeds three subscriptions: right-drag zoom, the
 * north-up bearing reset, and middle-drag rotation. Rotation counts only inside the input range
 * rect, which is computed at the end of Start, before the first Update emits.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// マップ専用のマウス入力を提供するクラス
/// </summary>
public class MapInputWin : MonoBehaviour
{
	private RectTransform	touchRange_;
	private Rect			touchRangeRect_;

	/// <summary>
	/// マップデータを参照
	/// </summary>
	private MapData MapData => MapBody.Available ? MapBody.Instance.MapData : null;
	
	private void Start()
	{
		// マップ可動状態の監視
		var mover = this.UpdateAsObservable()
				.Where(_ => MapBody.Available && MapBody.IsMovable && !MapBody.UnderAnimation);
		{
			// ズーム監視
			var dragBuffer = Enumerable.Repeat(Vector3.back, 2).ToArray();
			mover.Select(_ => Input.mousePosition)
					.DistinctUntilChanged()
					.Select((x, i) =>
					{
						// Z stores the button state, +1 while the right button is held; the
						// two-slot buffer keeps the previous and current sample, so a delta passes
						// only when both were held.
						var v = Input.GetMouseButton(1) ? x.PutZ(1) : x.PutZ(-1);
						dragBuffer[0] = dragBuffer[1];
						dragBuffer[1] = v;
	
						return v;
					})
					.Where(x => dragBuffer[0].z > 0 && dragBuffer[1].z > 0)
					.Select((x, i) => dragBuffer[1] - dragBuffer[0])
					.Subscribe(d =>
					{
						// Drag length signed by horizontal direction, e.g. a move of (-30,40)
						// gives -50 and lowers zoom by 0.1.
						var delta = d.magnitude * Mathf.Sign(d.x);
						MapField.NormalizedZoom += delta / 500;
					});
		}
		
		// ノースアップを適用
		mover.Where(_ => MapData.OrientationMode == MapOrientationMode.NorthUp)
				.Subscribe(_ =>
				{
					MapField.Bearing = 0;
				});

		{
			// 回転監視
			var rotateBuffer = Enumerable.Repeat(Vector3.back, 2).ToArray();
			// Points are in map-camera world space, so the angles below are measured around the
			// world origin.
			mover.Select(_ => MapBody.GetMapCamera().ScreenToWorldPoint(Input.mousePosition))
					.DistinctUntilChanged()
					.Select((v, i) =>
					{
						rotateBuffer[0] = rotateBuffer[1];
						rotateBuffer[1] = v.PutZ(IsButtonCheck(2) ? 1 : -1);
						return rotateBuffer;
					})
					.Where(buf => buf[0].z > 0 && buf[1].z > 0)
					.Select((buf, i) =>
					{
						var a = buf[0];
						var b = buf[1];
						// E.g. moving from (1,0) to (0,1) gives +90 degrees.
						return (Mathf.Atan2(b.y, b.x) - Mathf.Atan2(a.y, a.x)) * Mathf.Rad2Deg;
					})
					.Subscribe(delta =>
					{
						// Switching to Custom stops the north-up subscription from resetting the
						// bearing every frame.
						MapData.SetOrientationMode(MapOrientationMode.Custom);
						MapField.Bearing += delta;
					});
		}
		
		// インプット範囲算出
		touchRange_ = base.transform.Find("InputRange").GetComponent<RectTransform>();
		
		// Converts offsets from the camera's reference size to screen pixels.
		Vector2 scale = new Vector2(
				(float)Screen.width / CameraUtility.Width,
				(float)Screen.height / CameraUtility.Height);

		Vector2 min = new Vector2(
				touchRange_.offsetMin.x * scale.x,
				touchRange_.offsetMin.y * scale.y);

		Vector2 max = new Vector2(
				touchRange_.offsetMax.x * scale.x,
				touchRange_.offsetMax.y * scale.y);

		touchRangeRect_.Set(min.x, min.y, max.x - min.x, max.y - min.y);
	}

	private bool IsButtonCheck(int button) => Input.GetMouseButton(button) ? touchRangeRect_.Contains(Input.mousePosition) : false;

}
