// Stand-in for UnityEngine.ILogger: the logger behind Debug (only logEnabled is used).
namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }
}
