/*
 * Marker component that reports IsWeak while its particle system's playback time lies within the
 * weak window, rechecked every Update. Setting IsActive also shows or hides the marker's
 * GameObject.
 */
using UnityEngine;

public class WeakPointMarkerController : MonoBehaviour
{
    public bool IsWeak { get; private set; } = false;

    bool isActive_ = true;

    public bool IsActive
    {
        get { return isActive_; }
        set
        {
            isActive_ = value;
            gameObject.SetActive(value);
        }
    }

    private const float WeakSecondMin = 1.4f;

    private const float WeakSecondMax = 2.7f;

    private ParticleSystem weakPointEffect_;

    private void Awake()
    {
        // Finds a ParticleSystem on this object or any of its children.
        weakPointEffect_ = gameObject.GetComponentInChildren<ParticleSystem>();
    }

    private void Update()
    {
        // Without a ParticleSystem, IsWeak stays at its initial false.
        if (weakPointEffect_ != null)
        {
            IsWeak = WeakSecondMin <= weakPointEffect_.time && weakPointEffect_.time <= WeakSecondMax;
        }
    }
}
