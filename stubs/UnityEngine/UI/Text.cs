// Stand-in for UnityEngine.UI.Text: a legacy UI text's string, font and layout settings (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string text_ = string.Empty;

        public virtual string text
        {
            get { return text_; }
            set { text_ = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }

        public bool resizeTextForBestFit { get; set; }
    }
}
