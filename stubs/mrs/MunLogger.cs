// Stand-in for the mrs transport's logger: writes the format and its arguments to the console, formatting nothing.
using System;

public static class MunLogger
{
    public static void MRSEXT_LOG_ERR(string format, params object[] args)
    {
        Console.Error.WriteLine("[mrs] error: " + format + " " + string.Join(", ", args));
    }

    public static void MRSEXT_LOG_WARNING(string format, params object[] args)
    {
        Console.Error.WriteLine("[mrs] warning: " + format + " " + string.Join(", ", args));
    }
}
