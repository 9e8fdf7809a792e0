// Stand-in for UnityEngine.Logger: Debug's logger, switched on and off by logEnabled.
namespace UnityEngine
{
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }
}
