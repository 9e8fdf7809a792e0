/*
 * ScriptableObject of menu tuning values set in the editor: the daily date-check time, the home
 * info check span, rank thresholds, gacha aura timings, banner link tables, element color codes, a
 * list-screen timing value and quest ids for the story chapters. All of them are read-only apart
 * from the list-screen timing, which has a setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuSettingData : ScriptableObject
{
    /// <summary>
    /// Maps a banner key to a shop type.
    /// </summary>
    [Serializable]
    public class ToShopParam
    {
        public string key_;
        public MenuShopManager.Type target_;
    }

    /// <summary>
    /// Maps a banner key to a menu scene.
    /// </summary>
    [Serializable]
    public class ToQuestParam
    {
        public string key_;
        public MenuManager.Scene target_;
    }

    /// <summary>
    /// Pairs an element with a color code string.
    /// </summary>
    [Serializable]
    public class ElementColorParam
    {
        public Element element_;
        public string colorCode_;
    }

    /// <summary>
    /// Hour and minute of the daily update time; GetDateUpdatedTime clamps them, so out-of-range
    /// editor values are still usable.
    /// </summary>
    [SerializeField]
    private int dateCheckHour_;
    [SerializeField]
    private int dateCheckMinutes_;

    [SerializeField]
    private float homeInfoCheckSpan_ = 600f;

    /// <summary>
    /// Rank thresholds whose defaults are 49 and 69.
    /// </summary>
    [SerializeField]
    private int hardModeOpenRank_ = 49;
    [SerializeField]
    private int veryHardModeOpenRank_ = 69;

    [SerializeField]
    private float gachaAuraChargeTime_ = 1.25f;
    [SerializeField]
    private float gachaAuraMinSpeed_ = 1f;
    [SerializeField]
    private float gachaAuraMaxSpeed_ = 2f;
    [SerializeField]
    private float gachaAuraRiseBeforeWaitSec_ = 0.8f;
    [SerializeField]
    private float gachaAuraRiseAfterWaitSec_ = 2.5f;

    [SerializeField]
    private List<ToQuestParam> bannerToQuestParam_ = new List<ToQuestParam>();
    [SerializeField]
    private List<ToShopParam> bannerToShopParam_ = new List<ToShopParam>();
    
    [SerializeField]
    private List<ElementColorParam> elementColorTag_ = new List<ElementColorParam>();

    /// <summary>
    /// Timing value in milliseconds according to its name; it is the only setting a caller can
    /// change at runtime.
    /// </summary>
    [SerializeField]
    private double yaorozuListScreenRigorControlMilliSec_ = 200;

    /// <summary>
    /// Quest id boundaries with defaults of 3, 10 and 19.
    /// </summary>
    [SerializeField]
    private int prologueFinalQuestId_ = 3;
    [SerializeField]
    private int chapter1FirstQuestId_ = 10;
    [SerializeField]
    private int chapter1FinalQuestId_ = 19;
    
    public float     HomeInfoCheckSpan             { get { return homeInfoCheckSpan_; } }
    public int       HardModeOpenRank              { get { return hardModeOpenRank_; } }
    public int       VeryHardModeOpenRank          { get { return veryHardModeOpenRank_; } }
    public float     GachaAuraChargeTime           { get { return gachaAuraChargeTime_; } }
    public float     GachaAuraMinAnimationSpeed    { get { return gachaAuraMinSpeed_; } }
    public float     GachaAuraMaxAnimationSpeed    { get { return gachaAuraMaxSpeed_; } }
    public float     GachaAuraRiseBeforeWaitSecond { get { return gachaAuraRiseBeforeWaitSec_; } }
    public float     GachaAuraRiseAfterWaitSecond  { get { return gachaAuraRiseAfterWaitSec_; } }
    public List<ToQuestParam> BannerToQuestParam   { get { return bannerToQuestParam_; } }
    public List<ToShopParam>  BannerToShopParam    { get { return bannerToShopParam_; } }
    public List<ElementColorParam> ElementColorTag { get { return elementColorTag_; } }
    public double YaorozuListScreenRigorControlMilliSec { get { return yaorozuListScreenRigorControlMilliSec_; } set { yaorozuListScreenRigorControlMilliSec_ = value; } }
    public int PrologueFinalQuestId { get { return prologueFinalQuestId_; } }
    public int Chapter1FirstQuestId { get { return chapter1FirstQuestId_; } }
    public int Chapter1FinalQuestId { get { return chapter1FinalQuestId_; } }

    /// <summary>
    /// Builds today's local date at the configured time, with the hour clamped to 0–23 and the
    /// minutes to 0–59. For example, an hour of 25 and minutes of -5 give today at 23:00:00.
    /// </summary>
    public DateTime GetDateUpdatedTime()
    {
        int hour = Mathf.Clamp(dateCheckHour_, 0, 23);
        int minutes = Mathf.Clamp(dateCheckMinutes_, 0, 59);

        return new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, hour, minutes, 0);
    }
}
