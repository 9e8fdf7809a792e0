// Stand-in for UnityEngine.Handheld: the device's vibration and full-screen movies; there is no device, so nothing happens.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return false;
        }
    }
}
