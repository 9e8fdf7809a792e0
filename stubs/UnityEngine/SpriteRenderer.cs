// Stand-in for UnityEngine.SpriteRenderer: the sprite and colour of a 2D object, and its extent in the world.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        // The sprite's bounds scaled and moved by the transform (rotation left out).
        public Bounds bounds
        {
            get {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(transform.position + Vector3.Scale(local.center, scale), size);
            }
        }
    }
}
