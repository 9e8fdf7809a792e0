// Stand-in for UnityEngine.UI.VerticalLayoutGroup: the spacing of children stacked top to bottom (no layout is computed).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
}
