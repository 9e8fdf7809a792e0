/*
 * Holds battle tuning values as a ScriptableObject asset loaded from the battle data folder, and
 * exposes them through read-only properties. It also maps a vertical field position to a character
 * scale. The Y value is normalized against the field bounds and then used to blend between the
 * front and back scales.
 */
using UnityEngine;

public class BattleParameterMasterData : ScriptableObject
{
    [SerializeField]
    int basicCommandSpHeal_;
    [SerializeField]
    int lastActSpHeal_;
    [SerializeField]
    int feverGaugeMax_ = 100;
    [SerializeField]
    float strongElementCoef_ = 1f;
    [SerializeField]
    float weakElementCoef_ = 1f;
    [SerializeField]
    float actionIntervalTime_ = 0.5f;
    [SerializeField]
    float entryIntervalTime_ = 0.3f;
    [SerializeField]
    float specialButtonLongPressSecond_;
    [SerializeField]
    float specialButtonFlickDistance_;
    [SerializeField]
    int charaDefaultHate_;

    [SerializeField]
    Vector2[] playerPositionTbl_;
    [SerializeField]
    Vector2 assistCharaPosition_;

    /// <summary>
    /// Defaults to a field from x -3.2 and y -2.2, 6.4 units wide and tall. Only its yMin and
    /// height are read, by GetNormalizedFieldPosY.
    /// </summary>
    [SerializeField]
    Rect fieldBound_ = new Rect(new Vector2(-3.2f,-2.2f),new Vector2(6.4f,6.4f));

    [SerializeField]
    float frontCharaScale_;
    [SerializeField]
    float backCharaScale_;

    [SerializeField]
    float skillTextShowTime_ = 3f;

    [SerializeField]
    float abnormalStateRotationTime_ = 2.0f;

    public int FeverGaugeMax
    {
        get { return feverGaugeMax_; }
    }

    public int BasicCommandSpHeal
    {
        get { return basicCommandSpHeal_; }
    }

    public int LastActSpHeal
    {
        get { return lastActSpHeal_; }
    }

    public float StrongElementCoef
    {
        get { return strongElementCoef_; }
    }
    public float WeakElementCoef
    {
        get { return weakElementCoef_; }
    }

    public float SpecialButtonLongPressSecond
    {
        get { return specialButtonLongPressSecond_; }
    }

    public float SpecialButtonFlickDistance
    {
        get { return specialButtonFlickDistance_; }
    }

    public int CharaDefaultHate
    {
        get { return charaDefaultHate_; }
    }

    public float ActionIntervalTime
    {
        get { return actionIntervalTime_; }
    }

    public float EntryIntervalTime
    {
        get { return entryIntervalTime_; }
    }

    public Vector2[] PlayerPositionTbl
    {
        get { return playerPositionTbl_; }
    }

    public Vector2 AssistCharaPosition
    {
        get { return assistCharaPosition_; }
    }

    public float SkillTextShowTime
    {
        get { return skillTextShowTime_; }
    }

    public float FrontCharaScale
    {
        get { return frontCharaScale_; }
    }

    public float BackCharaScale
    {
        get { return backCharaScale_; }
    }

    public float GetCharaScale(float posY)
    {
        // Linear blend from the front scale at the bottom of the field to the back scale at the
        // top. With the default bounds, posY 1.0 gives (1.0 + 2.2) / 6.4 = 0.5, the midpoint
        // between the two scales.
        return FrontCharaScale + GetNormalizedFieldPosY(posY) * ( BackCharaScale - FrontCharaScale );
    }

    public float GetNormalizedFieldPosY(float posY)
    {
        // Clamping to 0..1 keeps positions outside the field at the front or back scale instead of
        // extrapolating.
        return Mathf.Clamp((posY - fieldBound_.yMin) / fieldBound_.size.y, 0, 1);
    }

    public float AbnormalStateRotationTime
    {
        get { return abnormalStateRotationTime_; }
    }

    public static BattleParameterMasterData Load()
    {
        // Loads the asset at "BattleParameter/BattleParameter" in the battle data folder.
        return ResourceLoader.Load<BattleParameterMasterData>("BattleParameter/BattleParameter", ResourceLoader.DataFolder.Battle);
    }
}
