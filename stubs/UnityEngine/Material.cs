// Stand-in for UnityEngine.Material: a shader and the property values set on it (nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] Shader shader_;

        // For the asset loader.
        Material()
        {
        }

        public Material(Shader shader)
        {
            shader_ = shader;
        }

        public Material(Material source)
        {
            shader_ = source.shader_;
            name = source.name;
        }

        public void SetFloat(int nameID, float value)
        {
        }

        public void SetColor(int nameID, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void EnableKeyword(string keyword)
        {
        }

        public void DisableKeyword(string keyword)
        {
        }
    }
}
