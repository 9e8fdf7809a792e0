/*
 * Gets a world-space Rect from a RectTransform's corners, plus setters that change one
 * anchoredPosition axis.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static Rect GetWorldRect(this RectTransform rt)
    {
        Vector3[] v = new Vector3[4];
        rt.GetWorldCorners(v);
        // Corners come bottom-left, top-left, top-right, bottom-right, so v[2]−v[0] is the size
        // and v[0] the origin.
        Vector3 result = v[2] - v[0];
        return new Rect(v[0], result);
    }

    public static void SetAnchorPosX(this RectTransform rt, float x)
    {
        rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
    }

    public static void SetAnchorPosY(this RectTransform rt, float y)
    {
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
    }
}
