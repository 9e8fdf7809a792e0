/*
 * Drives an on-screen joystick knob. A single touch that starts inside the parent rectangle moves
 * the knob toward the touch point, clamped to half the parent width, and releasing the touch
 * recenters it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class VirtualPad : MonoBehaviour
{
	private RectTransform parent_;

	private RectTransform rect_;

	[SerializeField]
	private float maxValue_ = 1f;

	[SerializeField]
	private Canvas canvas_;

	private Camera WorldCamera
	{
		get
		{
			if (canvas_ == null || canvas_.renderMode != RenderMode.ScreenSpaceCamera)
			{
				return null;
			}
			return canvas_.worldCamera;
		}
	}

	public float X
	{
		get
		{
			if (rect_ == null)
			{
				return 0f;
			}
			// Both axes divide by the parent width, matching the circular clamp in Move. With
			// width 200 and maxValue_ 1, a knob at x = 50 gives 50 / 200 × 2 = 0.5.
			return rect_.localPosition.x / parent_.rect.width * 2f * maxValue_;
		}
	}

	public float Y
	{
		get
		{
			if (rect_ == null)
			{
				return 0f;
			}
			return rect_.localPosition.y / parent_.rect.width * 2f * maxValue_;
		}
	}

	public Vector2 Delta => new Vector2(X, Y);

	private void Awake()
	{
		parent_ = base.transform.parent.GetComponent<RectTransform>();
		rect_ = GetComponent<RectTransform>();
	}

	private void Start()
	{
		IObservable<Unit> mouseMove = this.UpdateAsObservable().TakeWhile((Unit _) => Input.GetMouseButton(0) || Input.touchCount == 1);
		// Fires when a single touch moves from outside to inside the pad; each start subscribes a
		// fresh follow stream that ends once mouse button 0 is up and there is not exactly one
		// touch.
		this.UpdateAsObservable().Select((Unit _) => Input.touchCount == 1 && RectTransformUtility.RectangleContainsScreenPoint(parent_, Input.touches[0].position, WorldCamera)).DistinctUntilChanged().Where((bool tapped) => tapped)
			.Subscribe(delegate
			{
				mouseMove.Subscribe(delegate
				{
					Move(Input.touches[0].position);
				});
			});
		// Any frame without exactly one touch, or with mouse button 0 released, snaps the knob
		// back to the centre.
		this.UpdateAsObservable().Where((Unit _) => Input.GetMouseButtonUp(0) || Input.touchCount != 1).Subscribe(delegate
		{
			rect_.localPosition = Vector2.zero;
		});
	}

	private void Move(Vector2 screenPosition)
	{
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parent_, screenPosition, WorldCamera, out Vector2 localPoint);
		// Points beyond the radius are scaled back onto it: with width 200, the point (120, 160)
		// has length 200 and is scaled by 100 / 200 to (60, 80).
		if (localPoint.magnitude >= parent_.rect.size.x / 2f)
		{
			localPoint *= parent_.rect.size.x / localPoint.magnitude / 2f;
		}
		rect_.localPosition = localPoint;
	}
}
