// Stand-in for UnityEngine.AndroidJavaRunnable: code handed to Java to run.
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();
}
