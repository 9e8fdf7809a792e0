using UnityEngine;

/// <summary>
/// Touches, with the mouse standing for the first touch where there is no touch screen.
/// </summary>
public static class TouchEx {
    public static int GetTouchCount() {
        if (Input.touchCount > 0) return Input.touchCount;
        return Input.GetMouseButton(0) ? 1 : 0;
    }

    public static Vector2 GetPosition(int index) {
        if (Input.touchCount > index) return Input.GetTouch(index).position;
        return Input.mousePosition;
    }
}
