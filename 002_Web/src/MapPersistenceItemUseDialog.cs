/*
 * Item-use dialog for persistent items that loads its own prefab and looks up the name,
 * description, count and icon under ItemInfoSpace. It adds setters for an efficacy title and
 * efficacy content. After filling in the item, it hides the efficacy area and clears the warning.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MapPersistenceItemUseDialog : MapItemUseDialog
{
    private CachedTransformFinder cachedEfficacySpace_ = new CachedTransformFinder("Efficacy");
    private CachedComponentFinder<TextMeshProUGUI> cachedEfficacyTitle_ = new CachedComponentFinder<TextMeshProUGUI>("Plate/PlateStatus/Body/Text");
    private CachedComponentFinder<TextMeshProUGUI> cachedEfficacyContent_ = new CachedComponentFinder<TextMeshProUGUI>("Plate/Space/Text");

    protected override string DialogName { get { return "MapPersistenceItemDialog"; } }

    /// <summary>
    /// The base Init reads these overridden paths; the warning path is not overridden, so TxtInfo
    /// is still looked up directly under ContentSpace.
    /// </summary>
    protected override string ContentTextPathFromContentSpace { get { return "ItemInfoSpace/TextSpace/Name/TextName"; } }
    protected override string DescriptionTextPathFromContentSpace { get { return "ItemInfoSpace/TextSpace/Description/TextDescription"; } }
    protected override string NumTextPathFromContentSpace { get { return "ItemInfoSpace/ItemIcon/Count"; } }
    protected override string IconPosPathFromContentSpace { get { return "ItemInfoSpace/ItemIcon/PosItemIcon"; } }

    //==========================================================================

    private Transform EfficacySpace { get { return cachedEfficacySpace_.I(ContentSpace); } }

    /// <summary>
    /// Both setters resolve under ContentSpace, so they only work once OnCreateAnimator has set it.
    /// </summary>
    public string EfficacyTitle { set { cachedEfficacyTitle_.GetComponent(ContentSpace).text = value; } }
    public string EfficacyContent { set { cachedEfficacyContent_.GetComponent(ContentSpace).text = value; } }

    protected override Animator CreateAnimator()
    {
        return ResourceLoader.LoadAndInstantiate<Animator>("Item/MapPersistenceItemDialog", ResourceLoader.DataFolder.MapUI, transform, false, true);
    }

    protected override void OnCreateAnimator()
    {
        base.OnCreateAnimator();
    }

    public override void SetupItem(string name, string description, Sprite sprite, int num)
    {
        base.SetupItem(name, description, sprite, num);

        EfficacySpace.N(e => e.gameObject.SetActive(false));
        Warning = string.Empty;
    }
}
