// Stand-in for UnityEngine.CanvasGroup: the alpha and raycast blocking of a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float alpha_ = 1f;

        public float alpha
        {
            get { return alpha_; }
            set { alpha_ = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts { get; set; } = true;
    }
}
