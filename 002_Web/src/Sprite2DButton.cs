using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A button on a 2D sprite (with a collider). A click calls OnClick while the button can be
/// used, OnDisableClick otherwise; holding it down for longPressSecond_ while it can't be used
/// calls OnDisabledLongPress. PointHandlerCheck, when set, decides which pointer events count.
/// </summary>
public class Sprite2DButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	float longPressSecond_ = 0.5f;

	[SerializeField]
	UnityEvent onClick_ = new UnityEvent();

	[SerializeField]
	UnityEvent onDisableClick_ = new UnityEvent();

	[SerializeField]
	UnityEvent onDisabledLongPress_ = new UnityEvent();

	bool interactable_ = true;
	bool enabled_ = true;
	float pressedTime_ = -1f;
	bool longPressed_;

	public UnityEvent OnClick { get { return onClick_; } }
	public UnityEvent OnDisableClick { get { return onDisableClick_; } }
	public UnityEvent OnDisabledLongPress { get { return onDisabledLongPress_; } }

	public Func<PointerEventData, bool> PointHandlerCheck { get; set; }

	/// <summary>
	/// Whether the button can be used; the transition shows it.
	/// </summary>
	public bool Interactable
	{
		get { return interactable_; }
		set { interactable_ = value; UpdateLook(); }
	}

	/// <summary>
	/// Whether the button reacts at all.
	/// </summary>
	public bool Enabled
	{
		get { return enabled_; }
		set { enabled_ = value; UpdateLook(); }
	}

	protected virtual Sprite2DButtonTransition Transition { get { return null; } }

	bool Usable { get { return interactable_ && enabled_; } }

	protected virtual void Awake()
	{
		UpdateLook();
	}

	void Update()
	{
		// A press held long enough on an unusable button counts once as a long press.
		if (pressedTime_ >= 0f && !longPressed_ && !Usable && Time.unscaledTime - pressedTime_ >= longPressSecond_)
		{
			longPressed_ = true;
			onDisabledLongPress_.Invoke();
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!Accepts(eventData) || longPressed_) return;
		if (Usable)
		{
			Transition.N(t => t.OnPointerClickTransit());
			onClick_.Invoke();
		}
		else
		{
			onDisableClick_.Invoke();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!Accepts(eventData)) return;
		pressedTime_ = Time.unscaledTime;
		longPressed_ = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressedTime_ = -1f;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (Usable && Accepts(eventData)) Transition.N(t => t.OnPointerEnterTransit());
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (Usable) Transition.N(t => t.OnPointerExitTransit());
	}

	bool Accepts(PointerEventData eventData)
	{
		return enabled_ && (PointHandlerCheck == null || PointHandlerCheck(eventData));
	}

	void UpdateLook()
	{
		if (Usable)
		{
			Transition.N(t => t.OnButtonNormal());
		}
		else
		{
			Transition.N(t => t.OnButtonDisableTransit());
		}
	}
}
