/*
 * Holds the candidate search tuning values as a serialized asset, loaded by name from the map
 * parameter folder. The spacing getters clamp their values, and debug-only setters let the
 * serialized values be changed at run time.
 */
using UnityEngine;
using System.Diagnostics;

public class DynamicCandidateSearchParameter:ScriptableObject
{
    [SerializeField] private int minApIntervalMeterFromPlacedAp_ = 20;
    /// <summary>
    /// Each spacing getter reads at least 1, since the scorer divides by the step values and
    /// compares against the minimum.
    /// </summary>
    public int MinApIntervalMeterFromPlacedAp => Mathf.Max( 1, minApIntervalMeterFromPlacedAp_ );

    [SerializeField] private int maxApIntervalMeterFromPlacedAp_ = 40;
    public int MaxApIntervalMeterFromPlacedAp => Mathf.Max( 1, maxApIntervalMeterFromPlacedAp_ );

    [SerializeField] private int apIntervalMeterFromPlacedAp_ = 20;
    public int ApIntervalMeterFromPlacedAp => Mathf.Max( 1, apIntervalMeterFromPlacedAp_ );

    [SerializeField] private int apIntervalMeterFromCenter_ = 20;
    public int ApIntervalMeterFromCenter => Mathf.Max( 1, apIntervalMeterFromCenter_ );

	[SerializeField] private int newSpawnRangeMeter_ = 60;
	/// <summary>
	/// Unlike the spacing values, the spawn range is returned unclamped.
	/// </summary>
	public int NewSpawnRangeMeter => newSpawnRangeMeter_;

	/// <summary>
	/// Loaded again only where the caller does not keep the result; the search keeps it after its
	/// first call.
	/// </summary>
	public static DynamicCandidateSearchParameter Load() { return ResourceLoader.Load<DynamicCandidateSearchParameter>( "DynamicCandidateSearchParameter", ResourceLoader.DataFolder.MapParameter ); }
	/// <summary>
	/// With TL_DEBUG undefined, calls to these setters are removed at compile time and the asset
	/// values stay as serialized.
	/// </summary>
	[Conditional("TL_DEBUG")]
	public void SET_MIN_AP_INTERVAL_METER_FROM_PLACED_AP( int meter ) { minApIntervalMeterFromPlacedAp_ = meter; }
	[Conditional("TL_DEBUG")]
	public void SET_MAX_AP_INTERVAL_METER_FROM_PLACED_AP( int meter ) { maxApIntervalMeterFromPlacedAp_ = meter; }
	[Conditional("TL_DEBUG")]
	public void SET_AP_INTERVAL_METER_FROM_PLACED_AP( int meter ) { apIntervalMeterFromPlacedAp_ = meter; }
	[Conditional("TL_DEBUG")]
	public void SET_AP_INTERVAL_METER_FROM_CENTER( int meter ) { apIntervalMeterFromCenter_ = meter; }
}
