// Stand-in for UnityEngine.TextAsset: a text file loaded as an asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] string text_;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            text_ = text;
        }

        public string text
        {
            get { return text_; }
        }
    }
}
