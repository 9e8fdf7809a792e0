// Stand-in for UnityEngine.Font: a font of the legacy UI Text (no glyphs are loaded).
namespace UnityEngine
{
    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font { name = fontname };
        }
    }
}
