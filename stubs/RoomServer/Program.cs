// Stand-in room server of the networking library: starts RoomServer on 127.0.0.1 at the port given as the first argument.
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        ushort port;
        if (args.Length < 1 || !ushort.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: RoomServer <port>");
            return 2;
        }
        RoomServer server = new RoomServer(port);
        Console.WriteLine("RoomServer listening on 127.0.0.1:" + server.Port);
        while (true)
        {
            server.Update();
            Thread.Sleep(1);
        }
    }
}
