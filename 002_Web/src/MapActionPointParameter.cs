/*
 * Asset holding map action point settings: a per-frame limit on how many icons may be
 * instantiated, normal and disabled icon colors, three effect spawners and the prefab used for
 * unknown icons.
 */
using UnityEngine;

[System.Serializable]
public class MapActionPointParameter : ScriptableObject
{
    const string macroName_ = "TL_DEBUG";

    [SerializeField]
    int instantiatableIconNumInFrame_;

    [SerializeField]
    Color actionPointNormalColor_ = Color.white;

    [SerializeField]
    Color actionPointDisabledColor_ = Color.gray;

    [SerializeField]
    public Spawner smokeSpawner_;

    [SerializeField]
    public Spawner sparkSpawner_;

    [SerializeField]
    public Spawner encountFogSpawner_;

    [SerializeField]
    public GameObject unknownIcon_;

    public int InstantiatableIconNumInFrame { get { return instantiatableIconNumInFrame_; } }
    public Color ActionPointNormalColor { get { return actionPointNormalColor_; } }
    public Color ActionPointDisabledColor { get { return actionPointDisabledColor_; } }

    public GameObject CreateUnknownIcon(Transform parent)
    {
        // With worldPositionStays false, the prefab's local position, rotation and scale are kept
        // relative to the parent.
        var go = Instantiate(unknownIcon_, parent, false);
        return go;
    }
}
