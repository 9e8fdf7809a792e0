// Stand-in for UnityEngine.UI.Scrollbar: a scroll position from 0 to 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float value_;

        public float value
        {
            get { return value_; }
            set { value_ = Mathf.Clamp01(value); }
        }
    }
}
