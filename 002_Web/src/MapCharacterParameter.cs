/*
 * Holds the map character tuning values as a ScriptableObject asset. Distances and speeds are in
 * meters, and MapCharacterModelManager converts them to local units. Load reads the asset named by
 * fileName_ from the map parameter folder.
 */
using UnityEngine;

public class MapCharacterParameter : ScriptableObject
{
    /// <summary>
    /// Shared with the manager's cached loader, so both read the same asset.
    /// </summary>
    public const string fileName_ = "MapCharacterParam";

    [SerializeField] private float charaMaxMeterPerSec_;
    [SerializeField] private float charaMinMeterPerSec_;
    [SerializeField] private float charaIntervalMeter_;
    [SerializeField] private float followIntervalMeter_;
    [SerializeField] private float warpIntervalMeter_;
    /// <summary>
    /// Uniform scale applied to every model in Initialize; defaults to 0.7.
    /// </summary>
    [SerializeField] private float characterLocalScale_ = 0.7f;

    public float CharaMaxMeterPerSec { get { return charaMaxMeterPerSec_; } }
    public float CharaMinMeterPerSec{ get { return charaMinMeterPerSec_; } }

    public float CharaIntervalMeter { get { return charaIntervalMeter_; } }
    public float FollowIntervalMeter { get { return followIntervalMeter_; } }
    public float WarpIntervalMeter { get { return warpIntervalMeter_; } }

    public float CharacterLocalScale { get { return characterLocalScale_; } }

    public static MapCharacterParameter Load()
    {
        return ResourceLoader.Load<MapCharacterParameter>(fileName_, ResourceLoader.DataFolder.MapParameter);
    }
}
