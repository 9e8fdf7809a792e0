/*
 * Serialized tuning values for the map HUD, plus a helper that sizes the ability window from the
 * number of plates.
 */
using UnityEngine;

public class MapHudParameter : ScriptableObject
{
    [SerializeField]
    private float missionNotifTime_ = 0f;

    [SerializeField]
    private GameObject abilityPlatePrefab_ = null;
        
    [SerializeField]
    private float eventPointNotifTime_ = 1f;

    [SerializeField]
    private float abilityWindowMinHeight_ = 300f;
    [SerializeField]
    private float abilityPlateMarginHeight_ = 92f;

    public float MissionNotifTime   { get { return missionNotifTime_; } }
    
    
    public float EventPointNotifTime{   get {   return eventPointNotifTime_;}   }

    public GameObject AbilityPlatePrefab { get { return abilityPlatePrefab_; } }

    public float GetAbilityWindowHeight(int abilityPlateNum)
    {
        // The clamp makes one plate or fewer give the minimum height and stops any growth past
        // seven plates; with the defaults, 3 plates give 300 + 2 × 92 = 484.
        return abilityWindowMinHeight_ + Mathf.Clamp(abilityPlateNum - 1, 0, 6) * abilityPlateMarginHeight_;
    }
}
