/*
 * Converts the camera's vertical field of view to horizontal as 2·atan(tan(vfov/2)·aspect), e.g.
 * 60° at 16:9 gives about 91.5°.
 */
using UnityEngine;

public static class CameraEx
{
    public static float HorizontalFieldOfView(this Camera self)
    {
        return self.HorizontalFieldOfViewRad() * Mathf.Rad2Deg;
    }

    public static float HorizontalFieldOfViewRad(this Camera self)
    {
        return 2f * Mathf.Atan(Mathf.Tan(self.fieldOfView * Mathf.Deg2Rad / 2f) * self.aspect);
    }
}
