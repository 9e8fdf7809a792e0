/*
 * Bundles the inputs for a search for candidate spots around a point: an action point master id,
 * an origin and own location, a facing direction, a count and a distance band in meters.
 */
using UnityEngine;

[System.Serializable]
public struct MapDynamicCandidateSearchOption
{
    public MapDynamicCandidateSearchOption(int apId, Location origin, Location self, Vector2 userDirection, int num, float minDistanceMEter, float maxDistanceMeter)
    {
        apMasterId_ = apId;
        origin_ = origin;
        self_ = self;
        direction_ = userDirection;
        num_ = num;
        minDistanceMeter_ = minDistanceMEter;
        maxDistanceMeter_ = maxDistanceMeter;

        // Only vectors longer than 0.1 are normalized; shorter ones, zero included, are stored as
        // given.
        if (direction_.sqrMagnitude > 0.01f)
        {
            direction_.Normalize();
        }
    }

    public bool IsValid
    {
        get
        {
            return UniqueMasterData.IsValidId(apMasterId_) && !origin_.IsNull() && !self_.IsNull();
        }
    }

    /// <summary>
    /// Midpoint of the band, e.g. min 100 and max 300 give 200; RangeDistanceMeter gives its width,
    /// here also 200.
    /// </summary>
    public float AveDistanceMeter { get { return (minDistanceMeter_ + maxDistanceMeter_) * 0.5f; } }

    public float RangeDistanceMeter { get { return maxDistanceMeter_ - minDistanceMeter_; } }

    public override string ToString()
    {
        return "apMasterId={0}, origin={1}, self={2}, num={3}, min={4}, max={5}".Formats(apMasterId_, origin_, self_, num_, minDistanceMeter_, maxDistanceMeter_);
    }

    public int apMasterId_;

    public Location origin_;

    public Location self_;

    public Vector2 direction_;

    public int num_;

    public float minDistanceMeter_;

    public float maxDistanceMeter_;
}
