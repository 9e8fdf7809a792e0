// Stand-in for UnityEngine.Camera: an orthographic camera's settings and its screen/world conversions (nothing is rendered).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreRender;

        float aspect_ = -1f;

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int targetDisplay { get; set; }

        public RenderTexture targetTexture { get; set; }

        // The viewport's width over its height, unless set.
        public float aspect
        {
            get { return aspect_ > 0f ? aspect_ : pixelRect.width / pixelRect.height; }
            set { aspect_ = value; }
        }

        Rect pixelRect
        {
            get {
                float width = targetTexture != null ? targetTexture.width : Screen.width;
                float height = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * width, rect.y * height, rect.width * width, rect.height * height);
            }
        }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); }
        }

        // Screen pixels to world units: the camera's position is the viewport's centre and orthographicSize half its height.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float unitsPerPixel = 2f * orthographicSize / pixels.height;
            Vector3 cameraPosition = transform.position;
            return new Vector3(
                cameraPosition.x + (position.x - pixels.center.x) * unitsPerPixel,
                cameraPosition.y + (position.y - pixels.center.y) * unitsPerPixel,
                cameraPosition.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float pixelsPerUnit = pixels.height / (2f * orthographicSize);
            Vector3 cameraPosition = transform.position;
            return new Vector3(
                pixels.center.x + (position.x - cameraPosition.x) * pixelsPerUnit,
                pixels.center.y + (position.y - cameraPosition.y) * pixelsPerUnit,
                position.z - cameraPosition.z);
        }

        // Nothing is drawn; the callbacks of a render still run.
        public void Render()
        {
            if (onPreRender != null) onPreRender(this);
        }
    }
}
