// Stand-in for UnityEngine.Sprite: a rectangle of a texture, with its pivot and scale in world units.
namespace UnityEngine
{
    public class Sprite : Object
    {
        Vector2 pivot_;

        // A sprite asset names its texture inline.
        [SerializeField] Texture2D texture_;

        public Texture2D texture
        {
            get { return texture_; }
            private set { texture_ = value; }
        }

        public Rect rect { get; private set; }

        public Rect textureRect
        {
            get { return rect; }
        }

        public float pixelsPerUnit { get; private set; }

        // The sprite's extent in its own space: the pivot at the origin, in world units.
        public Bounds bounds
        {
            get {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((0.5f - pivot_.x) * size.x, (0.5f - pivot_.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        // pivot is normalized: (0, 0) is the bottom left corner of rect, (1, 1) the top right.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect, pivot_ = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
