/*
 * Wraps one instantiated plate object and fills its name and description labels from a
 * MapAbilityData. The labels are found under the wrapped object by child path and cached on first
 * use.
 */
using starling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapAbilityPlate : ActivatableGameObject {
    public MapAbilityPlate(GameObject gameObject) : base(gameObject) { }

    // 可視化部分の親オブジェクト.
    public GameObject ParentObject { get { return I; } }

    private CachedComponentFinder<TextMeshProUGUI> cachedDescription_ = new CachedComponentFinder<TextMeshProUGUI>("Description/TextDescription");
    private TextMeshProUGUI CachedDescription { get { return cachedDescription_.GetComponent(I.transform); } }

    private CachedComponentFinder<TextMeshProUGUI> cachedName_ = new CachedComponentFinder<TextMeshProUGUI>("Name/TextName");
    private TextMeshProUGUI CachedName { get { return cachedName_.GetComponent(I.transform); } }

    /// <summary>
    /// Overwrites both labels on every call, so a plate taken again from a pool shows only the
    /// latest data.
    /// </summary>
    public void Setup(MapAbilityData data) {
        CachedName.text = data.Name;
        CachedDescription.text = data.Description;
    }
}
