// Stand-in for UnityEngine.TextAsset: a text or binary file loaded as an asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] bytes_;

        public TextAsset(string text)
        {
            bytes_ = Encoding.UTF8.GetBytes(text);
        }

        public TextAsset(byte[] bytes)
        {
            bytes_ = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes_); }
        }

        public byte[] bytes
        {
            get { return bytes_; }
        }
    }
}
