/*
 * Moves this UI element with the pointer while the primary mouse button stays held after a press
 * on its ExButton, and rescales it every frame by its vertical world position. A press resets the
 * last point and subscribes to a per-frame stream that completes once the button is up. Each tick
 * maps the mouse into the parent's local space and shifts the anchored position by the change
 * since the previous tick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(ExButton))]
public class DragTracer : MonoBehaviour
{
	CachedComponentFinder<ExButton> cachedExButton_ = new CachedComponentFinder<ExButton>(string.Empty);
	ExButton CachedButton { get { return cachedExButton_.GetComponent(transform); } }

	private Vector2 prevMousePosition_;

	private void Start()
	{
		IObservable<Unit> stream = this.UpdateAsObservable().TakeWhile(_ => Input.GetMouseButton(0));
		CachedButton.OnPointerDownAsObservable()
					.Subscribe(_ =>
					{
						prevMousePosition_ = Vector2.zero;
						stream.Subscribe(x => AdjustToDrag());
					});
	}

	private void AdjustToDrag()
	{
		Camera camera = Camera.main;

		Vector3 mousePosition = Input.mousePosition;
		Vector2 current;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(),
														   mousePosition,
														   camera,
														   out current);

		Vector2 delta = Vector2.zero;
		// A zero previous point marks the first tick, which only sets the base point and does not
		// move the element.
		if (!prevMousePosition_.Equals(Vector2.zero))
		{
			delta = current - prevMousePosition_;
		}
		GetComponent<RectTransform>().anchoredPosition += delta;
		prevMousePosition_ = current;
	}

	private void Update()
	{
		SpriteRenderer Cha = transform.GetChildComponent<SpriteRenderer>("Setting/Top/AnimScale/ChaGroup/ChaOffset/ChaBottomOffset/ChaBottom/ChaBottomInvOffset/ChaCenter/ChaAnimInvScale/ChaSpriteScale/Cha");
		transform.SetLocalScale2D(Vector2.one * BattleParameter.Param.GetCharaScale(transform.position.y - Cha.bounds.size.y / 2));
	}
}
