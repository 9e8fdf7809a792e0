using System;
using UnityEngine;
using UniRx;

/// <summary>
/// A value that eases from where it is to DestValue over AnimationSec, one Update per frame.
/// SetAnimValue starts a new animation from the current value; setting Value jumps there and stops.
/// OnValueChangedAsObservable hands a new subscriber the current value, then each change.
/// </summary>
public class Interp
{
    public enum Type
    {
        Linear,
        EaseIn,
        EaseOut,
    }

    public const float defaultAnimationSec_ = 1f;

    private readonly Type type_;
    private readonly ReactiveProperty<float> valueChanged_;
    private float value_;
    private float start_;
    private float dest_;
    private float elapsed_;

    public Interp(float value, Type type)
    {
        type_ = type;
        value_ = start_ = dest_ = value;
        valueChanged_ = new ReactiveProperty<float>(value);
        AnimationSec = defaultAnimationSec_;
    }

    public float AnimationSec { get; set; }

    /// <summary>
    /// An animation is running.
    /// </summary>
    public bool IsUpdate { get; private set; }

    public float DestValue { get { return dest_; } }

    public float Value
    {
        get { return value_; }
        set
        {
            value_ = start_ = dest_ = value;
            IsUpdate = false;
            valueChanged_.Value = value_;
        }
    }

    public void SetAnimValue(float destValue)
    {
        if (destValue == dest_) return;
        start_ = value_;
        dest_ = destValue;
        elapsed_ = 0f;
        IsUpdate = true;
    }

    /// <summary>
    /// Advances by one frame; true when the value moved.
    /// </summary>
    public bool Update()
    {
        if (!IsUpdate) return false;
        elapsed_ += Time.deltaTime;
        float t = AnimationSec > 0f ? Mathf.Clamp01(elapsed_ / AnimationSec) : 1f;
        value_ = start_ + (dest_ - start_) * Ease(t);
        IsUpdate = t < 1f;
        valueChanged_.Value = value_;
        return true;
    }

    public IObservable<float> OnValueChangedAsObservable()
    {
        return valueChanged_;
    }

    float Ease(float t)
    {
        switch (type_)
        {
        case Type.EaseIn:
            return t * t;
        case Type.EaseOut:
            return 1f - (1f - t) * (1f - t);
        default:
            return t;
        }
    }
}
