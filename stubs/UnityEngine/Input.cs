// Stand-in for UnityEngine.Input: no input device; keys and touches read as idle, the mouse (and any key, as Unity counts its buttons) as idle but for a fed tap, sensors as stand-in objects.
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
        public static bool anyKey { get { return GetMouseButton(tapButton_); } }
        public static bool anyKeyDown { get { return GetMouseButtonDown(tapButton_); } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch[] touches { get; internal set; } = new Touch[0];

        static int tapButton_;
        internal static int tapFrame_ = int.MinValue;

        /// Stand-in hook (not a Unity API): the start program or a test taps a mouse button; it reads as pressed down
        /// and held on the next frame and as released on the frame after.
        public static void Tap(int button = 0)
        {
            tapButton_ = button;
            tapFrame_ = Time.frameCount + 1;
        }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
        public static bool GetMouseButtonDown(int button) { return button == tapButton_ && Time.frameCount == tapFrame_; }
        public static bool GetMouseButtonUp(int button) { return button == tapButton_ && Time.frameCount == tapFrame_ + 1; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
