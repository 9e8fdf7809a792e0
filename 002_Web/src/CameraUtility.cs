using UnityEngine;

/// <summary>
/// Screen measures in pixels. The game screen is the largest rectangle of the designed aspect
/// (designWidth_ x designHeight_) centred in the screen; the rest is margin. Game screen
/// coordinates have their origin at its left-bottom corner.
/// </summary>
public static class CameraUtility {
    public const float designWidth_ = 750f;
    public const float designHeight_ = 1334f;

    public static float Width { get { return Screen.width; } }
    public static float Height { get { return Screen.height; } }

    public static float GameScreenWidth { get { return Mathf.Min(Width, Height * designWidth_ / designHeight_); } }
    public static float GameScreenHeight { get { return Mathf.Min(Height, Width * designHeight_ / designWidth_); } }
    public static Vector2 GameScreenSize { get { return new Vector2(GameScreenWidth, GameScreenHeight); } }

    public static Vector2 GameScreenLB { get { return (new Vector2(Width, Height) - GameScreenSize) / 2f; } }
    public static Vector2 GameScreenRT { get { return GameScreenLB + GameScreenSize; } }
    public static Vector2 GameScreenLT { get { return new Vector2(GameScreenLB.x, GameScreenRT.y); } }
    public static Vector2 GameScreenRB { get { return new Vector2(GameScreenRT.x, GameScreenLB.y); } }

    /// <summary>
    /// Game screen pixels per designed pixel.
    /// </summary>
    public static float ViewportScale { get { return GameScreenWidth / designWidth_; } }

    public static float GetViewportScale() {
        return ViewportScale;
    }

    /// <summary>
    /// The game screen's share of the screen on each axis.
    /// </summary>
    public static Vector2 GetViewportRate() {
        return new Vector2(GameScreenWidth / Width, GameScreenHeight / Height);
    }

    /// <summary>
    /// World position to game screen coordinates.
    /// </summary>
    public static Vector2 WorldToScreenPoint(Camera camera, Vector3 position) {
        return (Vector2)camera.WorldToScreenPoint(position) - GameScreenLB;
    }

    /// <summary>
    /// Game screen coordinates to a world position.
    /// </summary>
    public static Vector3 ScreenToWorldPoint(Camera camera, Vector2 position) {
        return camera.ScreenToWorldPoint(position + GameScreenLB);
    }
}
