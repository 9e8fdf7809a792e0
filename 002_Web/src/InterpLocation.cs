/*
 * Eases a map location toward the last target set. An Interp progress value t blends the start and
 * destination latitude and longitude linearly. Each new target restarts the blend from wherever
 * the current value stands, and Update passes on the Interp's own Update result.
 */
using UnityEngine;

/// <summary>
/// A Location that eases toward the last one set (see Interp).
/// </summary>
public class InterpLocation
{
    private readonly Interp progress_;
    private Location start_;
    private Location dest_;

    public InterpLocation(Location location, Interp.Type type, float animationSec)
    {
        start_ = dest_ = location;
        // Progress starts at 1, so Value is the destination from the outset.
        progress_ = new Interp(1f, type);
        progress_.AnimationSec = animationSec;
    }

    public Location Value
    {
        get
        {
            double t = progress_.Value;
            return new Location(
                start_.latitude_ + (dest_.latitude_ - start_.latitude_) * t,
                start_.longitude_ + (dest_.longitude_ - start_.longitude_) * t);
        }
    }

    public void SetAnimValue(Location location)
    {
        if (location == dest_) return;
        // Starting from the blended value avoids a jump. For example, halfway from A to B, a new
        // target C starts its blend from the midpoint.
        start_ = Value;
        dest_ = location;
        progress_.Value = 0f;
        progress_.SetAnimValue(1f);
    }

    public bool Update()
    {
        return progress_.Update();
    }
}
