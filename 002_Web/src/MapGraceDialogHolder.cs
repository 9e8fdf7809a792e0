/// <summary>
/// Scene singleton that finds the grace reward dialog under its GetGrace child and the item reward
/// dialog under its GetItem child. The static accessors return null instead of failing when no
/// valid instance exists, so callers must check the result.
/// </summary>
public class MapGraceDialogHolder : SingletonBehaviour<MapGraceDialogHolder>
{
    private CachedComponentFinder<GraceGetGraceDialog> cachedGetGraceDialog_ = new CachedComponentFinder<GraceGetGraceDialog>("GetGrace");
    private CachedComponentFinder<GraceGetItemDialog> cachedGetItemDialog_ = new CachedComponentFinder<GraceGetItemDialog>("GetItem");

    private GraceGetGraceDialog GetGraceDialog { get { return cachedGetGraceDialog_.GetComponent(transform); } }
    private GraceGetItemDialog GetItemDialog { get { return cachedGetItemDialog_.GetComponent(transform); } }

    public static GraceGetGraceDialog GetGraceDialogOrDefault()
    {
        return IsValid ? Instance.GetGraceDialog : null;
    }

    public static GraceGetItemDialog GetItemDialogOrDefault()
    {
        return IsValid ? Instance.GetItemDialog : null;
    }
}
