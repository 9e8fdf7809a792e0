// Stand-in for UnityEngine.Display: the one display, as large as the screen.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays = { new Display() };

        public int systemWidth
        {
            get { return Screen.width; }
        }

        public int systemHeight
        {
            get { return Screen.height; }
        }
    }
}
