/*
 * Drives an Image's fillAmount from a value that Interp moves toward a target over AnimationSec.
 * Initialize creates the Interp and must run before animation. Update copies AnimationSec into the
 * Interp each frame and refills the image whenever Interp reports a change. Changing MaxValue also
 * refills the image through its subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class GradualBar : MonoBehaviour
{
	[SerializeField]
	UnityEngine.UI.Image image_;
	
	[SerializeField]
	float animationSec_;

	Interp interp_;
	ReactiveProperty<float> maxValue_ = new ReactiveProperty<float>();

	bool isLoop_;

	public float AnimationSec
	{
		get { return animationSec_; }
		set { animationSec_ = value; }
	}

	public float Value
	{
		get { return interp_ != null ? interp_.Value : 0.0f; }
		set
		{
			if (interp_ != null)
			{
				interp_.Value = value;
			}
			SetAmount(value);
		}
	}
	/// <summary>
	/// Only valid after Initialize, which creates interp_.
	/// </summary>
	public IObservable<float> OnValueChangedAsObservable()
	{
		return interp_.OnValueChangedAsObservable();
	}
	
	public float DestValue
	{
		get { return interp_ != null ? interp_.DestValue : 0.0f; }
	}
	
	public float MaxValue
	{
		get { return maxValue_.Value; }
		set { maxValue_.Value = value; }
	}

	public Color ImageColor { get { return image_.color; } set { image_.color = value; } }

	public void Initialize(float value, float maxValue, Interp.Type interpType, bool isLoop)
	{
		SetImage();
		interp_ = new Interp(value, interpType);
		MaxValue = maxValue;
		Value = value;
		isLoop_ = isLoop;
		
		// ReactiveProperty emits its current value on subscribe, so the fill is applied at once.
		// AddTo ties the subscription to this component's lifetime.
		maxValue_.Subscribe(_=>
		{
			SetAmount(Value);
		}).AddTo(this);
	}

	public void SetAnimValue(float destValue)
	{
		if (interp_ != null)
		{
			interp_.SetAnimValue(destValue);
		}
	}

	void SetAmount(float value)
	{
		// The ratio is floored at 0. In loop mode it wraps, so 2.5 of max 1 gives 0.5 and exactly
		// 1.0 gives 0 (empty). Otherwise it is capped at 1.
		float fillAmount = Mathf.Max(0.0f, value / MaxValue);
		if (isLoop_)
		{
			fillAmount %= 1.0f;
		}
		else
		{
			fillAmount = Mathf.Min(1.0f, fillAmount);
		}
		image_.fillAmount = fillAmount;
	}

	void SetImage()
	{
		if (image_ == null)
		{
			image_ = GetComponent<UnityEngine.UI.Image>();
		}
	}

	void Start()
	{
		SetImage();
	}

	void Update()
	{
		if (interp_ != null)
		{
			interp_.AnimationSec = AnimationSec;
			if (interp_.Update())
			{
				SetAmount(interp_.Value);
			}
		}
	}
}
