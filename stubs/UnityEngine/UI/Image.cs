// Stand-in for UnityEngine.UI.Image: the sprite shown and its fill (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        float fillAmount_ = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fillAmount_; }
            set { fillAmount_ = Mathf.Clamp01(value); }
        }

        // Sizes the element to the sprite's pixel size.
        public virtual void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = sprite.rect.size;
        }
    }
}
