/*
 * Holds map tuning values in a ScriptableObject asset taken from the MapParameter data folder,
 * either directly through Load or through the starling.CachedObject that CreateCache builds. Most
 * settings are serialized private fields behind read-only properties. A few properties derive
 * their value: the viewport-scaled zoom levels, the map size fallback, the fog count and the
 * squared distance. The debug setters are Conditional on TL_DEBUG, so calls to them are removed
 * from builds that do not define that symbol.
 */
using UnityEngine;
using System.Diagnostics;

public class MapParameterMasterData : ScriptableObject
{
    [SerializeField]
    private int apIntervalMeter_;
    public int ApIntervalMeter { get { return apIntervalMeter_; } }

    [SerializeField]
    private int needApIntervalMeter_;
    public int NeedApIntervalMeter { get { return needApIntervalMeter_; } }

    [SerializeField]
    private int fixedCentralApIntervalMeter_ = 20;
    public int FixedCentralApIntervalMeter { get { return fixedCentralApIntervalMeter_; } }

	/// <summary>マップのサイズ(m)</summary>
	[SerializeField]
	private int mapSizeMeter_ = 0;

	/// <summary>マップのサイズ(m)</summary>
	public int MapSizeMeter { get { return ((mapSizeMeter_ <= 0) ? 1000 : mapSizeMeter_); } }

    [SerializeField]
    private float minZoom_ = 16.8f;

    public float MinZoom
    {
        get
        {
            // additionalZoom is always 0, so the value scaled is minZoom_ plus AdditionalMinZoom;
            // with the default 16.8 and no addition, 16.8 is scaled.
            var additionalZoom = 0f;
            return LanbevoUtil.CalcViewportScaledZoom(minZoom_ + additionalZoom + AdditionalMinZoom);
        }
    }
    [SerializeField]
    private float maxZoom_ = 18;

    public float MaxZoom
    {
        get
        {
			return LanbevoUtil.CalcViewportScaledZoom(maxZoom_);
        }
    }

    [SerializeField]
    private float defaultZoom_ = 17.5f;

    public float DefaultZoom
	{
		get
		{
			return LanbevoUtil.CalcViewportScaledZoom(defaultZoom_);
		}
	}

    public float NormalizedZoom2RealZoom(float normalizedZoom)
    {
        // Maps 0 to MinZoom and 1 to MaxZoom. Mathf.Lerp clamps the factor, so inputs outside 0..1
        // stay at the ends. Both bounds are read on each call, so changing AdditionalMinZoom
        // shifts the mapping.
        return Mathf.Lerp(MinZoom, MaxZoom, normalizedZoom);
    }

    public float RealZoom2NormalizedZoom(float realZoom)
    {
        // Inverse of NormalizedZoom2RealZoom, but unclamped, so zooms outside the range give
        // results below 0 or above 1. If MinZoom equals MaxZoom, the float division yields
        // infinity or NaN.
        return (realZoom - MinZoom) / (MaxZoom - MinZoom);
    }

    /// <summary>
    /// Set at runtime and not serialized. MinZoom adds it before viewport scaling.
    /// </summary>
    public float AdditionalMinZoom { get; set; }

    [SerializeField]
    private int raderRadius_;
    public int RaderRadius { get { return raderRadius_; } }

    [SerializeField]
    private int maxPurifyPoint_ = 100;
    public int MaxPurifyPoint { get { return maxPurifyPoint_; } }

    [SerializeField]
    private int gpsAllowErrorMeter_ = 100;
    public int GpsAllowErrorMeter { get { return gpsAllowErrorMeter_; } }

    [SerializeField]
    private int gpsInitAllowErrorMeter_ = 70;
    public int GpsInitAllowErrorMeter { get { return gpsInitAllowErrorMeter_; } }

    [SerializeField]
    private int gpsInitDesireAllowErrorMeter_ = 20;
    public int GpsInitDesireAllowErrorMeter { get { return gpsInitDesireAllowErrorMeter_; } }

    [SerializeField]
    private int maxFogNum_ = 10000;
    public int MaxFogNum { get { return maxFogNum_; } }

    public int GetFogNum(int density)
    {
        // density is a percentage of MaxFogNum, clamped to at least 1. With 10000, density 50
        // gives 5000, 0 gives 1 and 150 gives 10000. The multiplication comes before the division,
        // so a large density can overflow int.
        return Mathf.Clamp(density * MaxFogNum / 100, 1, MaxFogNum);
    }

    [SerializeField]
    private int fogRebornTime_ = 5;
    public int FogRebornTime { get { return fogRebornTime_; } }

    [SerializeField]
    private int cacheActionPointRepickUpCheckDistance_ = 1000;
    public int CacheActionPointRepickUpCheckDistance { get { return cacheActionPointRepickUpCheckDistance_; } }

    [SerializeField]
    private float[] fogPurifyPoints_ = { 10, 40, 100 };
    /// <summary>
    /// Returns the array itself, so any caller that writes to it changes the values held by this
    /// asset.
    /// </summary>
    public float[] FogPurifyPoints { get { return fogPurifyPoints_; } }

    /// <summary>
    /// Conditional needs the symbol as a compile-time constant, hence a const string.
    /// </summary>
    private const string macroName_ = "TL_DEBUG";

    /// <summary>
    /// Unless TL_DEBUG is defined, calls to these setters are removed at compile time, and their
    /// arguments are not evaluated either.
    /// </summary>
    [System.Diagnostics.Conditional(macroName_)]
    public void SET_AP_INTERVAL_METER(int x) { apIntervalMeter_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_NEED_AP_INTERVAL_METER(int x) { needApIntervalMeter_ = x; }

	[System.Diagnostics.Conditional(macroName_)]
	public void SET_MAP_SIZE_METER(int x) { mapSizeMeter_ = x; }

	[System.Diagnostics.Conditional(macroName_)]
    public void SET_BASE_ZOOM(float x) { baseZoom_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_MIN_ZOOM(float x) { minZoom_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_MAX_ZOOM(float x) { maxZoom_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_DEFAULT_ZOOM(float x) { defaultZoom_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_RADER_BASE_ZOOM(float x) { raderBaseZoom_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_RADER_BASE_METER(float x) { raderBaseMeter_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_RADER_RADIUS_METER(int x) { raderRadius_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_MINI_MAP_ZOOM_FOR_MULTI(int x) { miniMapZoomForMulti_ = x; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_HEADING_UP_INTERP_COEF(float p) { headingUpInterpCoef_ = p; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_GPS_ALLOW_ERROR_METER(int meter) { gpsAllowErrorMeter_ = meter; }

    [System.Diagnostics.Conditional(macroName_)]
    public void SET_GPS_INIT_ALLOW_ERROR_METER(int meter) { gpsInitAllowErrorMeter_ = meter; }
    
    [System.Diagnostics.Conditional(macroName_)]
    public void SET_GPS_INIT_DESIRE_ALLOW_ERROR_METER(int meter) { gpsInitDesireAllowErrorMeter_ = meter; }

    [SerializeField]
    private int replaceMinMeter_ = 60;
    public int ReplaceMinMeter { get { return replaceMinMeter_; } }

    [SerializeField]
    private int replaceCheckMeter_ = 200;
    public int ReplaceCheckMeter { get { return replaceCheckMeter_; } }

    [SerializeField]
    private int relocatableMeter_ = 800;
    /// <summary>
    /// Squares the serialized meters, so 800 gives 640000, which can be compared with squared
    /// distances without taking a square root.
    /// </summary>
    public int SqrRelocatableMeter { get { return relocatableMeter_ * relocatableMeter_; } }

    [SerializeField]
    private float relocatableMinutes_ = 10;
    /// <summary>
    /// Converts minutes to whole seconds, rounding down: 10 gives 600, 2.5 gives 150, and 0.51
    /// gives 30.
    /// </summary>
    public int RelocatableSeconds { get { return Mathf.FloorToInt(relocatableMinutes_ * 60); } }

    [SerializeField]
    private int miniMapZoomForMulti_ = 15;
    public int MiniMapZoomForMulti { get { return miniMapZoomForMulti_; } }

    [SerializeField]
    private float multiPlayerActiveWaitSecond_ = 30;
    public float MultiPlayerActiveWaitSecond { get { return multiPlayerActiveWaitSecond_; } }

	[SerializeField]
	private int speedLimitSecond_ = 10;
	public int SpeedLimitSecond { get { return speedLimitSecond_; } }

	[SerializeField]
	private float speedLimitSpeedPerHour_ = 10;
	public float SpeedLimitSpeedPerHour { get { return speedLimitSpeedPerHour_; } }

	[SerializeField]
	private int speedLimitReleaseSecond_ = 10;
	public int SpeedLimitReleaseSecond { get { return speedLimitReleaseSecond_; } }

	[SerializeField]
	private float speedLimitReleaseSpeedPerHour_ = 10;
	public float SpeedLimitReleaseSpeedPerHour { get { return speedLimitReleaseSpeedPerHour_; } }

	[SerializeField]
	private int addMoveMeterCheckSecond_ = 3;
	public int AddMoveMeterCheckSecond { get { return addMoveMeterCheckSecond_; } }

	[SerializeField]
	private int addMoveMeterCheckLimit_ = 83;
	public int AddMoveMeterCheckLimit { get { return addMoveMeterCheckLimit_; } }

    [SerializeField]
    private float headingUpInterpCoef_ = 1;
    /// <summary>
    /// Values below 1 are raised to 1, so 0.5 reads as 1 and 3 stays 3.
    /// </summary>
    public float HeadingUpInterpCoef { get { return Mathf.Max(1.0f, headingUpInterpCoef_); } }

    [SerializeField]
    private float baseZoom_ = 17.5f;
    public float BaseZoom
    {
        get
        {
            return LanbevoUtil.CalcViewportScaledZoom(baseZoom_); 
        }
    }
    [SerializeField]
    private float raderBaseZoom_ = 18f;
    public float RaderBaseZoom
    {
        get
        {
            return LanbevoUtil.CalcViewportScaledZoom(raderBaseZoom_);
        }
    }
    [SerializeField]
    private float raderBaseMeter_ = 40;
    public float RaderBaseMeter { get { return raderBaseMeter_; } }

    public const string fileName_ = "MapParameter";

    public static MapParameterMasterData Load()
    {
        return ResourceLoader.Load<MapParameterMasterData>(fileName_, ResourceLoader.DataFolder.MapParameter);
    }

    public static starling.CachedObject<MapParameterMasterData> CreateCache()
    {
        // Unlike Load, returns a cache wrapper built from the same file name and folder instead of
        // the asset itself.
        return new starling.CachedObject<MapParameterMasterData>(fileName_, ResourceLoader.DataFolder.MapParameter);
    }
}
