// Stand-in for UnityEngine.Sprite: a rectangle of a texture, with its pivot and scale in world units.
namespace UnityEngine
{
    public class Sprite : Object
    {
        Vector2 pivot_;

        public Texture2D texture { get; private set; }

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

        // A sprite asset of its own (a blank placeholder, {"type": "UnityEngine.Sprite"}) stands on a blank 1 x 1 texture.
        Sprite()
        {
            texture = new Texture2D(1, 1);
            rect = new Rect(0, 0, 1, 1);
            pixelsPerUnit = 100f;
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
