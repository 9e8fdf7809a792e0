// Stand-in for TMPro.ShaderUtilities: the ids of the TextMesh Pro shader properties.
using UnityEngine;

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static int ID_OutlineWidth = Shader.PropertyToID("_OutlineWidth");
        public static int ID_OutlineColor = Shader.PropertyToID("_OutlineColor");
        public static int ID_UnderlayColor = Shader.PropertyToID("_UnderlayColor");
        public static int ID_UnderlayOffsetX = Shader.PropertyToID("_UnderlayOffsetX");
        public static int ID_UnderlayOffsetY = Shader.PropertyToID("_UnderlayOffsetY");
        public static int ID_UnderlayDilate = Shader.PropertyToID("_UnderlayDilate");
        public static int ID_UnderlaySoftness = Shader.PropertyToID("_UnderlaySoftness");

        // The ratios only scale what is drawn, and nothing is.
        public static void UpdateShaderRatios(Material mat)
        {
        }
    }
}
