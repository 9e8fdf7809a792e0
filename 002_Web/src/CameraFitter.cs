/*
 * Fits the attached camera to the screen once, in Awake: it sets a centered viewport rect from
 * CameraUtility's viewport rate, then sets the orthographic size from the screen height and pixels
 * per unit.
 */
using UnityEngine;

/// <summary>
/// カメラの位置を画面サイズに合わせて調整する
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraFitter : MonoBehaviour
{
    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();

        // 画面サイズに合わせる
        Vector2 viewportRate = CameraUtility.GetViewportRate();
        // Each margin is half the unused space, so a 0.8 rate gives an offset of 0.1 and keeps the
        // view centered.
        cam.rect = new Rect(
            (1.0f - viewportRate.x) / 2.0f,
            (1.0f - viewportRate.y) / 2.0f,
            viewportRate.x,
            viewportRate.y);

        // 画面サイズによるPixelPerUnit補正
        cam.orthographicSize = OrthographicSize();
    }

    void Update()
    {
    }

    public static float OrthographicSize()
    {
        // Half the height in world units; for example, Height 1080 with PixelPerUnit 100 gives
        // 5.4.
        return CameraUtility.Height / 2.0f / CanvasExtensions.PixelPerUnit;
    }
}
