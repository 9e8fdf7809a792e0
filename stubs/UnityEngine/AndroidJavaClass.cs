// Stand-in for UnityEngine.AndroidJavaClass: a Java class for static calls through the stand-in bridge.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
