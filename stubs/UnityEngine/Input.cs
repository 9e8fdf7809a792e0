// Stand-in for UnityEngine.Input: no input device; mouse, keys and touches read as idle, sensors as stand-in objects.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly LocationService location = new LocationService();
        public static readonly Compass compass = new Compass();
        public static readonly Gyroscope gyro = new Gyroscope();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; } = new Vector3(0f, 0f, -1f);
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
