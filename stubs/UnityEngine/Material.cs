// Stand-in for UnityEngine.Material: a shader and the property values set on it (nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
        }

        public Shader shader { get; set; }

        public void SetFloat(int nameID, float value)
        {
        }

        public void SetColor(int nameID, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetShaderPassEnabled(string passName, bool enabled)
        {
        }
    }
}
