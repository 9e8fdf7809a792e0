// Stand-in for TMPro.TMP_Text: a TextMesh Pro text's string, font and style settings (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        Material fontMaterial_;
        bool fontMaterialIsInstance_;

        public virtual string text { get; set; } = string.Empty;

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; } = 36f;

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public bool enableWordWrapping { get; set; } = true;

        public bool enableVertexGradient { get; set; }

        public VertexGradient colorGradient { get; set; }

        // Reading gives the text its own copy of the material set, so changing it leaves the shared one alone.
        public virtual Material fontMaterial
        {
            get {
                if (!fontMaterialIsInstance_ && fontMaterial_ != null) {
                    fontMaterial_ = new Material(fontMaterial_);
                    fontMaterialIsInstance_ = true;
                }
                return fontMaterial_;
            }
            set {
                fontMaterial_ = value;
                fontMaterialIsInstance_ = false;
            }
        }

        // Nothing is laid out: one line of fontSize per line of text.
        public float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize; }
        }
    }
}
